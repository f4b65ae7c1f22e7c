/*
 * Settings that let the host decide, per Mode, whether the board may enter pen writing or lasso
 * selection, plus a retired helper that adapts a Mode predicate to an ActiveModeFilter predicate.
 */
using System;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Framework;
using System.ComponentModel;

namespace Sytazo.Paint.Settings
{
    [Obsolete("请使用 BoardFilterProvider")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class FilterSettingsUtil
    {
        [Obsolete("请使用 ModeToFilterCanBeActivated")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static Predicate<ActiveModeFilter> DelegateTo(Func<Predicate<Mode>> delegated)
        {
            // The factory is called on every test, so a predicate replaced later is still used. If
            // the factory returns null, the filter allows the mode and gives true.
            return (filter => delegated.Invoke()?.Invoke(filter.CurrentMode) ?? true);
        }
    }

    /// <summary>
    /// 画板钢笔配置
    /// </summary>
    public class SmartPenSettings : BoardFilterSettings
    {
        /// <summary>获得订阅可进入钢笔状态的处理器</summary>
        /// <remarks>Mode 可以为 null, 判断是否 Mode 为 null 、是否 Mode 是 Paint 能识别的类型、是否是支持写字模式 (上一个版本支持的模式) 并返回一个 Bool 值</remarks>
        public Predicate<Mode> OnCanWrite { get; set; }

        /// <summary>[已经废弃] 获得订阅可进入圈选状态的处理器, 现在请使用 <see cref="SmartPenSelectionButtonSettings"/></summary>
        [Obsolete("请使用 SmartPenSelectionButtonSettings")]
        public Predicate<Mode> OnCanSelect { get; set; }
    }

    /// <summary>
    /// Holds a predicate of the same shape as the retired SmartPenSettings.OnCanSelect, on its own
    /// settings type.
    /// </summary>
    public class SmartPenSelectionButtonSettings : BoardFilterSettings
    {
        /// <summary>获得订阅可进入圈选状态的处理器</summary>
        /// <remarks>Mode 可以为 null, 判断是否 Mode 为 null 、是否 Mode 是 Paint 能识别的类型、是否是支持写字模式 (上一个版本支持的模式) 并返回一个 Bool 值</remarks>
        public Predicate<Mode> OnCanSelect { get; set; }
    }
}
