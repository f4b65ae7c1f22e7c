/*
 * Code annotation attributes that mark nullability and intended use for readers and analysers.
 * They carry no behaviour at run time.
 */
using System;

namespace Sytazo.Diagnostics.Annotations
{
    /// <summary>
    /// 标记值不会为 null。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// 标记值可能为 null。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// 标记成员虽无显式调用，但会被隐式使用（如反射）。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }

    /// <summary>
    /// 标记类型是对外公开的 API。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PublicAPIAttribute : Attribute
    {
    }
}
