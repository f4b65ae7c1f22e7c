/*
 * Stand-in for the vendor smart-pen (electromagnetic pen) driver, which can't be had here. With no
 * such device attached it reports that EMR input is off, no pen is connected or writable, and no
 * pressure is available, so the smart-pen filters never activate.
 */
using System;
using System.Windows.Interop;

namespace Sytazo.Paint.Inks.Hardware.SmartPen
{
    /// <summary>
    /// 智能笔设备（替身：没有设备时的应答）。
    /// </summary>
    public static class SmartPen
    {
        /// <summary>
        /// 为窗口启用智能笔输入。没有设备时没有可启用的内容。
        /// </summary>
        public static void Enable(Func<HwndSource> getSource)
        {
        }

        /// <summary>
        /// 电磁笔输入是否启用；没有设备时为 false。
        /// </summary>
        public static bool IsEmrEnabled => false;

        /// <summary>
        /// 电磁笔是否已连接。
        /// </summary>
        public static bool IsEmrPenConnected { get; private set; }

        /// <summary>
        /// 电磁笔是否可以书写；没有设备时为 false。
        /// </summary>
        public static bool IsEmrPenWritable => false;

        /// <summary>
        /// 记录电磁笔已连接。
        /// </summary>
        public static void OnEmrPenConnected()
        {
            IsEmrPenConnected = IsEmrEnabled;
        }

        /// <summary>
        /// 笔尖压感；没有设备时为 null，表示笔未按下。
        /// </summary>
        public static float? Pressure => null;
    }
}
