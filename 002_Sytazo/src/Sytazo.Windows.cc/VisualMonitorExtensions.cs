/*
 * The monitor that shows a visual, and the visual's scale from DIPs to device pixels.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows
{
    /// <summary>
    /// Monitor and device scale of a visual.
    /// </summary>
    public static class VisualMonitorExtensions
    {
        /// <summary>
        /// Gets the monitor nearest to the visual's window; the primary monitor when the visual is in
        /// no window.
        /// </summary>
        public static MonitorDevice GetMonitor(this Visual visual)
        {
            if (PresentationSource.FromVisual(visual) is HwndSource source && source.Handle != IntPtr.Zero)
            {
                return Monitor.FromHandle(User32.MonitorFromWindow(source.Handle, User32.MONITOR_DEFAULTTONEAREST));
            }

            return Monitor.PrimaryDevice;
        }

        /// <summary>
        /// Gets the device pixels per DIP of the visual on each axis; 1 × 1 when the visual is in no
        /// window.
        /// </summary>
        public static Size GetScalingRatioToDevice(this Visual visual)
        {
            var target = PresentationSource.FromVisual(visual)?.CompositionTarget;
            if (target == null)
            {
                return new Size(1, 1);
            }

            var matrix = target.TransformToDevice;
            return new Size(matrix.M11, matrix.M22);
        }
    }
}
