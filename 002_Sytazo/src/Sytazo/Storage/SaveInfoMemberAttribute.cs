/*
 * Names the key under which a save-info property is stored.
 */
using System;

namespace Sytazo.Storage
{
    /// <summary>
    /// 标记保存信息的成员及其存储键名。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SaveInfoMemberAttribute : Attribute
    {
        /// <summary>
        /// 创建特性。
        /// </summary>
        /// <param name="name">存储键名。</param>
        public SaveInfoMemberAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 存储键名。
        /// </summary>
        public string Name { get; }
    }
}
