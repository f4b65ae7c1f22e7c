/*
 * Keeps a static registry of annotation windows. GoToNormal creates and shows a window unless one
 * already starts at the requested top-left corner. CreateWindow registers the window and moves its
 * native handle into place. The Closed handler unregisters the window and recomputes whether any
 * remaining window is writing with a pen. OnClose shuts the whole application down while any
 * window is still registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sytazo.Windows.Native.Win32;
using Walterlv;

namespace DesktopAnnotation
{
    /// <summary>
    /// 提供了对于窗口状态的管理
    /// </summary>
    public static class WindowStateManager
    {
        /// <summary>
        /// 窗口创建列表，用于管理窗口关闭状态
        /// </summary>
        private static List<DesktopWindow> _windows = new List<DesktopWindow>();

        /// <summary>
        /// 是否有窗口正在书写
        /// </summary>
        public static bool AnyWindowWritingWithPen { get; private set; } = false;

        /// <summary>
        /// 关闭窗口时触发
        /// </summary>
        public static void OnClose()
        {
            // With an empty list nothing happens and the application keeps running.
            if (_windows.Any())
            {
                App.Current.Shutdown();
            }
        }

        /// <summary>
        /// 进入向常规模式
        /// </summary>
        /// <param name="rect">墨迹工作时所在截屏区域的可视边界</param>
        public static void GoToNormal(Rect rect)
        {
            // Only the top-left corner is compared. A rect at the same corner but with a different
            // size still counts as existing and is ignored.
            var win = _windows.FirstOrDefault(x => x.CurrentRect.Left == rect.Left && x.CurrentRect.Top == rect.Top);
            if (win != null)
            {
                // 已经存在了。
                return;
            }

            var window = CreateWindow(rect);
            window.ShowNormal();
        }

        /// <summary>
        /// 在指定位置创建白板
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        private static DesktopWindow CreateWindow(Rect rect)
        {
            Logger.Instance.Message($"[WriteWithPenHelper] CreateWindow {rect.Left} {rect.Top} " +
                                         $"{rect.Right} {rect.Bottom}", "CreateWindow");
            var window = new DesktopWindow();
            // Registered before it is positioned or shown, so OnClose and the pen flag already
            // count it.
            _windows.Add(window);
            window.Closed += OnWindowClosed;

            // EnsureHandle creates the native window before it is shown so it can be moved. Only
            // the position is applied; size, z-order and activation are left alone. Coordinates
            // are truncated, e.g. 1920.6 becomes 1920.
            User32.SetWindowPos(new System.Windows.Interop.WindowInteropHelper(window).EnsureHandle(),
                        IntPtr.Zero, (int)rect.Left, (int)rect.Top, 0, 0,
                        User32.SWP.NOSIZE | User32.SWP.NOZORDER | User32.SWP.NOACTIVATE);

            return window;
        }

        /// <summary>
        /// 窗口关闭时触发，用于回收资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnWindowClosed(object sender, EventArgs e)
        {
            Logger.Instance.Message("[WriteWithPenHelper] OnWindowClosed", "OnWindowClosed");
            var window = sender as DesktopWindow;
            if (window != null)
            {
                window.Closed -= OnWindowClosed;
                _windows.Remove(window);
                // 窗口关闭时改变全局 Pen Write 状态
                UpdateAnyWindowWritingWithPen();
            }
        }

        private static void UpdateAnyWindowWritingWithPen()
        {
            // Stops at the first remaining window that is writing with a pen. An empty list leaves
            // the flag false.
            foreach (var window in _windows)
            {
                if (window.IsWriteWithPen)
                {
                    AnyWindowWritingWithPen = true;
                    return;
                }
            }
            AnyWindowWritingWithPen = false;
        }
    }
}
