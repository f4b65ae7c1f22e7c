/*
 * Copies the screen pixels inside a window's rectangle into a frozen bitmap at the screen's DPI.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows.Media
{
    /// <summary>
    /// Screen captures.
    /// </summary>
    public static class Snapshot
    {
        /// <summary>
        /// Captures what the screen shows inside the window's rectangle, windows above it included.
        /// </summary>
        public static BitmapSource Take(IntPtr hWnd)
        {
            // GetWindowRect gives the window's outer rectangle in screen pixels. When it fails,
            // the parameterless Win32Exception picks up the last error, which the import records
            // with SetLastError.
            var rect = new Rectangle();
            if (!User32.GetWindowRect(hWnd, ref rect))
            {
                throw new Win32Exception();
            }

            // Each pixel takes 4 bytes, so rows need no padding. An 800 × 600 window gives a
            // stride of 3200 and a buffer of 1,920,000 bytes.
            int width = rect.Width, height = rect.Height, stride = width * 4;
            var pixels = new byte[stride * height];
            double dpiX, dpiY;
            // The screen DC covers the whole virtual screen. The memory DC and the bitmap are made
            // compatible with it, and the finally block frees all three.
            var screenDc = User32.GetDC(IntPtr.Zero);
            var memoryDc = Gdi32.CreateCompatibleDC(screenDc);
            var bitmap = Gdi32.CreateCompatibleBitmap(screenDc, width, height);
            try
            {
                // The bitmap is selected into the memory DC so that BitBlt draws into it. The old
                // bitmap is put back before GetDIBits, because that call needs the bitmap not to
                // be selected into any DC.
                var oldBitmap = Gdi32.SelectObject(memoryDc, bitmap);
                // The copy starts at the window's screen position. CAPTUREBLT adds layered windows
                // lying on top.
                var copied = Gdi32.BitBlt(memoryDc, 0, 0, width, height, screenDc, rect.Left, rect.Top,
                    Gdi32.SRCCOPY | Gdi32.CAPTUREBLT);
                // The error is read right after BitBlt, before SelectObject can overwrite it.
                var error = Marshal.GetLastWin32Error();
                Gdi32.SelectObject(memoryDc, oldBitmap);
                if (!copied)
                {
                    throw new Win32Exception(error);
                }

                // A negative height asks for the rows top-down, as BitmapSource.Create expects them.
                var header = new BitmapInfoHeader
                {
                    Size = Marshal.SizeOf<BitmapInfoHeader>(), Width = width, Height = -height, Planes = 1,
                    BitCount = 32
                };
                // GetDIBits returns the number of rows it copied, so zero means nothing reached
                // pixels.
                if (Gdi32.GetDIBits(memoryDc, bitmap, 0, (uint) height, pixels, ref header,
                        Gdi32.DIB_RGB_COLORS) == 0)
                {
                    throw new Win32Exception("GetDIBits copied no rows.");
                }

                // The DPI is read from the same screen DC before it is released.
                dpiX = Gdi32.GetDeviceCaps(screenDc, Gdi32.LOGPIXELSX);
                dpiY = Gdi32.GetDeviceCaps(screenDc, Gdi32.LOGPIXELSY);
            }
            finally
            {
                Gdi32.DeleteObject(bitmap);
                Gdi32.DeleteDC(memoryDc);
                User32.ReleaseDC(IntPtr.Zero, screenDc);
            }

            // Bgr32 ignores the fourth byte of each pixel. Freezing makes the bitmap read-only.
            var source = BitmapSource.Create(width, height, dpiX, dpiY, PixelFormats.Bgr32, null, pixels, stride);
            source.Freeze();
            return source;
        }
    }
}
