/*
 * Reads an instance property by name through reflection, public or not.
 */
using System;
using System.Reflection;

namespace Sytazo.Reflection
{
    /// <summary>
    /// 反射读取辅助。
    /// </summary>
    public static class Reflector
    {
        /// <summary>
        /// 读取对象的实例属性（包括非公开属性）。
        /// </summary>
        /// <exception cref="MissingMemberException">对象的类型没有这个属性。</exception>
        public static object GetProperty(object instance, string propertyName)
        {
            var property = instance.GetType().GetProperty(propertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null)
            {
                throw new MissingMemberException(instance.GetType().FullName, propertyName);
            }

            return property.GetValue(instance, null);
        }
    }
}
