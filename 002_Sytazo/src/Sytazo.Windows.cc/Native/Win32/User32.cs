/*
 * P/Invoke wrappers for the user32 functions the programs call: the desktop window, window
 * rectangles and positions, the cursor position and the window DPI, plus the monitor and window
 * style functions this library uses itself.
 */
using System;
using System.Runtime.InteropServices;

namespace Sytazo.Windows.Native.Win32
{
    /// <summary>
    /// Functions of user32.dll.
    /// </summary>
    public static class User32
    {
        private const string DllName = "user32.dll";

        /// <summary>
        /// Gets the handle of the desktop window, whose rectangle is the primary monitor.
        /// </summary>
        [DllImport(DllName)]
        public static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Gets the window's bounding rectangle in screen pixels.
        /// </summary>
        [DllImport(DllName, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref Rectangle lpRect);

        /// <summary>
        /// Gets the cursor position in screen pixels.
        /// </summary>
        [DllImport(DllName, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(ref Point lpPoint);

        /// <summary>
        /// Changes the window's position, size and Z order.
        /// </summary>
        [DllImport(DllName, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy,
            SetWindowPosFlags flags);

        /// <summary>
        /// Gets the DPI of the window; before Windows 10 1607, the system DPI.
        /// </summary>
        public static uint GetDpiForWindow(IntPtr hWnd)
        {
            try
            {
                return GetDpiForWindowCore(hWnd);
            }
            catch (EntryPointNotFoundException)
            {
                return (uint) Gdi32.GetScreenDeviceCaps(Gdi32.LOGPIXELSX);
            }
        }

        [DllImport(DllName, EntryPoint = "GetDpiForWindow")]
        private static extern uint GetDpiForWindowCore(IntPtr hWnd);

        internal const uint MONITOR_DEFAULTTOPRIMARY = 1;
        internal const uint MONITOR_DEFAULTTONEAREST = 2;
        internal const int GWL_EXSTYLE = -20;
        internal const int WS_EX_TRANSPARENT = 0x20;

        internal delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdc, IntPtr lprcMonitor, IntPtr data);

        [DllImport(DllName)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc callback,
            IntPtr data);

        [DllImport(DllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfoEx info);

        [DllImport(DllName)]
        internal static extern IntPtr MonitorFromWindow(IntPtr hWnd, uint flags);

        [DllImport(DllName)]
        internal static extern IntPtr MonitorFromPoint(Point pt, uint flags);

        [DllImport(DllName, SetLastError = true)]
        internal static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport(DllName, SetLastError = true)]
        internal static extern int SetWindowLong(IntPtr hWnd, int index, int newLong);

        [DllImport(DllName)]
        internal static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport(DllName)]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

        [DllImport(DllName)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool AllowSetForegroundWindow(int processId);

        /// <summary>
        /// The SWP_* names of <see cref="SetWindowPosFlags"/>.
        /// </summary>
        public static class SWP
        {
            /// <summary>Keeps the current size.</summary>
            public const SetWindowPosFlags NOSIZE = SetWindowPosFlags.IgnoreResize;

            /// <summary>Keeps the current Z order.</summary>
            public const SetWindowPosFlags NOZORDER = SetWindowPosFlags.IgnoreZOrder;

            /// <summary>Does not activate the window.</summary>
            public const SetWindowPosFlags NOACTIVATE = SetWindowPosFlags.DoNotActivate;
        }
    }
}
