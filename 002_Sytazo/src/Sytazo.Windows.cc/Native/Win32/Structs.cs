/*
 * The Win32 RECT and POINT layouts, and the MONITORINFOEX and WINDOWPOS structures this library
 * reads.
 */
using System;
using System.Runtime.InteropServices;

namespace Sytazo.Windows.Native.Win32
{
    /// <summary>
    /// The Win32 RECT: a rectangle in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rectangle
    {
        /// <summary>The left edge.</summary>
        public int Left;

        /// <summary>The top edge.</summary>
        public int Top;

        /// <summary>The right edge, exclusive.</summary>
        public int Right;

        /// <summary>The bottom edge, exclusive.</summary>
        public int Bottom;

        /// <summary>Gets the width, Right - Left.</summary>
        public int Width => Right - Left;

        /// <summary>Gets the height, Bottom - Top.</summary>
        public int Height => Bottom - Top;
    }

    /// <summary>
    /// The Win32 POINT: a point in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        /// <summary>The x-coordinate.</summary>
        public int X;

        /// <summary>The y-coordinate.</summary>
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct MonitorInfoEx
    {
        public int Size;
        public Rectangle Monitor;
        public Rectangle WorkArea;
        public uint Flags;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WindowPos
    {
        public IntPtr Hwnd;
        public IntPtr HwndInsertAfter;
        public int X;
        public int Y;
        public int Cx;
        public int Cy;
        public SetWindowPosFlags Flags;
    }
}
