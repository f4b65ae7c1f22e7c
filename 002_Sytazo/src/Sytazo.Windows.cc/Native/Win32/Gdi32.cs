/*
 * P/Invoke wrappers for the gdi32 functions this library uses: screen DPI and copying screen
 * pixels into a bitmap.
 */
using System;
using System.Runtime.InteropServices;

namespace Sytazo.Windows.Native.Win32
{
    /// <summary>
    /// Callers own every DC and bitmap they create with these functions and must free them with
    /// DeleteDC, DeleteObject or User32.ReleaseDC.
    /// </summary>
    internal static class Gdi32
    {
        private const string DllName = "gdi32.dll";

        /// <summary>
        /// LOGPIXELSX and LOGPIXELSY are GetDeviceCaps indices for pixels per logical inch, which
        /// System and GetDpiForWindow divide or use directly.
        /// </summary>
        internal const int LOGPIXELSX = 88;
        internal const int LOGPIXELSY = 90;
        /// <summary>
        /// SRCCOPY is the raster operation BitBlt uses, and CAPTUREBLT is ORed onto it.
        /// </summary>
        internal const uint SRCCOPY = 0x00CC0020;
        internal const uint CAPTUREBLT = 0x40000000;
        internal const uint DIB_RGB_COLORS = 0;

        /// <summary>
        /// Reads one GetDeviceCaps value of the screen, e.g. the system DPI.
        /// </summary>
        internal static int GetScreenDeviceCaps(int index)
        {
            // The screen DC is released in the finally block, so each call hands back the DC it
            // borrowed.
            var hdc = User32.GetDC(IntPtr.Zero);
            try
            {
                return GetDeviceCaps(hdc, index);
            }
            finally
            {
                User32.ReleaseDC(IntPtr.Zero, hdc);
            }
        }

        [DllImport(DllName)]
        internal static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport(DllName)]
        internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport(DllName)]
        internal static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

        [DllImport(DllName)]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

        /// <summary>
        /// Only BitBlt records the last error here, so its caller can report why the copy failed.
        /// </summary>
        [DllImport(DllName, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc,
            int xSrc, int ySrc, uint rop);

        /// <summary>
        /// The bits array must hold lines × stride bytes, and info is passed by ref so that
        /// GetDIBits can fill its fields.
        /// </summary>
        [DllImport(DllName)]
        internal static extern int GetDIBits(IntPtr hdc, IntPtr hBitmap, uint start, uint lines, byte[] bits,
            ref BitmapInfoHeader info, uint usage);

        [DllImport(DllName)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DeleteObject(IntPtr obj);

        [DllImport(DllName)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DeleteDC(IntPtr hdc);
    }

    /// <summary>
    /// This mirrors BITMAPINFOHEADER. Size must be set to its marshalled size before use, and with
    /// BitCount 32 and Compression 0 no colour table follows it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        /// <summary>
        /// A negative height asks GetDIBits for the rows top-down.
        /// </summary>
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }
}
