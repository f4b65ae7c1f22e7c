/*
 * Stand-in for the vendor electromagnetic-pen manager, which can't be had here. It answers from
 * WPF's own stylus data, but only while the smart-pen driver reports EMR input enabled, which it
 * never does without the device; a normal pen's barrel button therefore never counts.
 */
using System.Windows.Input;

namespace Sytazo.Paint.Inks.Hardware
{
    /// <summary>
    /// 电磁笔管理（替身）。
    /// </summary>
    public static class EmrPenManager
    {
        /// <summary>
        /// 输入是否来自电磁笔。
        /// </summary>
        public static bool IsPen(InputEventArgs args)
        {
            return SmartPen.SmartPen.IsEmrEnabled &&
                   args is StylusEventArgs stylusArgs &&
                   stylusArgs.StylusDevice.TabletDevice?.Type == TabletDeviceType.Stylus;
        }

        /// <summary>
        /// 电磁笔的选择键是否按下。
        /// </summary>
        public static bool IsSelectedButtonPressed(StylusEventArgs args)
        {
            if (!IsPen(args))
            {
                return false;
            }

            var button = args.StylusDevice.StylusButtons.GetStylusButtonByGuid(StylusPointProperties.BarrelButton.Id);
            return button?.StylusButtonState == StylusButtonState.Down;
        }
    }
}
