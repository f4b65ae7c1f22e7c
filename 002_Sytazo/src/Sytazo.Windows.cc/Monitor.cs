/*
 * The display monitors attached to the desktop, read with EnumDisplayMonitors and GetMonitorInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows
{
    /// <summary>
    /// The display monitors.
    /// </summary>
    public static class Monitor
    {
        /// <summary>
        /// Gets the monitors attached now.
        /// </summary>
        public static IEnumerable<MonitorDevice> Devices
        {
            get
            {
                var devices = new List<MonitorDevice>();
                User32.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (hMonitor, hdc, rect, data) =>
                {
                    devices.Add(FromHandle(hMonitor));
                    return true;
                }, IntPtr.Zero);
                return devices;
            }
        }

        /// <summary>
        /// Gets the primary monitor, the one that holds the screen origin.
        /// </summary>
        public static MonitorDevice PrimaryDevice =>
            FromHandle(User32.MonitorFromPoint(new Point(), User32.MONITOR_DEFAULTTOPRIMARY));

        /// <summary>
        /// Reads the name and bounds of a monitor handle.
        /// </summary>
        internal static MonitorDevice FromHandle(IntPtr hMonitor)
        {
            var info = new MonitorInfoEx { Size = Marshal.SizeOf<MonitorInfoEx>() };
            if (!User32.GetMonitorInfo(hMonitor, ref info))
            {
                throw new Win32Exception();
            }

            return new MonitorDevice(info.DeviceName, info.Monitor);
        }
    }
}
