/*
 * Stand-in for the vendor raw-touch engine (the touch frame's own SDK with CV touch data), which
 * can't be had here. Without that touch frame there is no raw touch area and no CV touch frame, so
 * the eraser gesture falls back to the contact size WPF reports.
 */
using System.Windows;

namespace Sytazo.Paint.Inks.Hardware.RawTouchEngine
{
    /// <summary>
    /// 一个触点的位置和面积。
    /// </summary>
    public class TouchArea
    {
        /// <summary>
        /// 触点位置。
        /// </summary>
        public Point Position { get; set; }

        /// <summary>
        /// 触点面积。
        /// </summary>
        public Size Size { get; set; }
    }

    /// <summary>
    /// 原始触摸数据（替身）。
    /// </summary>
    public static class RawTouch
    {
        /// <summary>
        /// 获取屏幕坐标处的触点面积；没有触摸框 SDK 时为 null。
        /// </summary>
        public static TouchArea GetTouchArea(Point screenPoint) => null;
    }

    /// <summary>
    /// CV 触摸数据来源（替身）。
    /// </summary>
    public static class CVTouchInfoProvider
    {
        /// <summary>
        /// 是否已初始化；没有触摸框 SDK 时为 false。
        /// </summary>
        public static bool HasInitialized => false;

        /// <summary>
        /// 当前是否是 CV 触摸框；没有触摸框 SDK 时为 null。
        /// </summary>
        public static bool? IsCVTouchFrame => null;
    }
}
