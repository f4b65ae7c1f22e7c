/*
 * A borderless, see-through window for drawing over the desktop, which can either let clicks pass
 * through to the desktop (WS_EX_TRANSPARENT) or catch input itself.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows.Shell
{
    /// <summary>
    /// A transparent window over the desktop.
    /// </summary>
    public class PerformanceDesktopTransparentWindow : Window
    {
        private bool _isHitThrough;

        /// <summary>
        /// Creates the window see-through and borderless. This is done here because transparency
        /// cannot change once the handle exists, and derived windows create it in their constructor.
        /// </summary>
        public PerformanceDesktopTransparentWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            // Alpha 1, not 0: the window's pixels must still catch input when it is not hit-through.
            var background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            background.Freeze();
            Background = background;
            SourceInitialized += (sender, e) => ApplyHitThrough();
        }

        /// <summary>
        /// Lets mouse, pen and touch input pass through the window to the desktop.
        /// </summary>
        public void SetTransparentHitThrough()
        {
            _isHitThrough = true;
            ApplyHitThrough();
        }

        /// <summary>
        /// Makes the window catch mouse, pen and touch input again.
        /// </summary>
        public void SetTransparentNotHitThrough()
        {
            _isHitThrough = false;
            ApplyHitThrough();
        }

        private void ApplyHitThrough()
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            if (hwnd == IntPtr.Zero)
            {
                return;
            }

            var style = User32.GetWindowLong(hwnd, User32.GWL_EXSTYLE);
            style = _isHitThrough ? style | User32.WS_EX_TRANSPARENT : style & ~User32.WS_EX_TRANSPARENT;
            User32.SetWindowLong(hwnd, User32.GWL_EXSTYLE, style);
        }
    }
}
