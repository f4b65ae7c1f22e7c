/*
 * Hosts a transparent, topmost Board in a window that does not appear in the taskbar, and exposes
 * the actions the overlay needs. Ink, eraser, select, undo and redo, colour and thickness, and
 * paging all delegate to the board. Select mode makes the window click-through, while the ink and
 * eraser modes make it catch input again. Modes come from an IDesktopBoardModesProvider, and the
 * window disposes that provider when it starts closing. Position and size changes are applied with
 * full screen briefly ended and then restarted.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Shell;

namespace Sytazo.Paint.DesktopMode
{
    /// <summary>
    /// 主机应用窗口
    /// </summary>
    public class DesktopBoardWindow : PerformanceDesktopTransparentWindow
    {
        /// <summary>
        /// 选择状态下使用的桌面模式。
        /// </summary>
        public Mode _desktopMode = new DesktopMode();
        private readonly IDesktopBoardModesProvider _desktopBoardModesProvider;

        /// <summary>
        /// 初始化<see cref="DesktopBoardWindow"/>类的新实例。
        /// </summary>
        public DesktopBoardWindow() : this(new DefaultDesktopBoardModesProvider())
        {
        }

        /// <summary>
        /// 初始化<see cref="DesktopBoardWindow"/>类的新实例。
        /// </summary>
        /// <param name="desktopBoardModesProvider">主机应用模式提供程序。</param>
        public DesktopBoardWindow(IDesktopBoardModesProvider desktopBoardModesProvider)
        {
            // On load, IsClosing is reset and full screen is applied at the current position.
            Loaded += DesktopBoardWindow_Loaded;
            var board = new Board
            {
                Background = Brushes.Transparent // 防止点击 Window，防止排除无法点击的 Board 区域
            };
            // The first slide is made transparent too, so the desktop shows through on page 0.
            board.Slides[0].BackgroundInfo = new MediaBrushInfo(Brushes.Transparent);
            InkBoard = board;
            Content = board;

            ((IPaintInitializer)new Initializer()).Initialize(board);

            // The default ink colour is red (242, 24, 24).
            SetInkColor(Color.FromRgb(242, 24, 24));
            _desktopBoardModesProvider = desktopBoardModesProvider;
            Topmost = true;
            ShowInTaskbar = false;
            // Creates the native window handle now, before the window is shown.
            new WindowInteropHelper(this).EnsureHandle();
            Closing += DesktopBoardWindow_Closing;
        }

        /// <summary>
        /// 窗口是否正在关闭。
        /// </summary>
        public bool IsClosing { get; private set; }
        /// <summary>
        /// 获取幻灯片板。
        /// </summary>
        public Board InkBoard { get; set; }

        /// <summary>
        /// 转到选择模式。
        /// </summary>
        public void GotoSelect()
        {
            // Hit-through makes clicks reach the desktop, and _desktopMode is the mode used while
            // selecting.
            SetTransparentHitThrough();
            InkBoard.Mode = _desktopMode;
        }

        /// <summary>
        /// 转到墨迹模式
        /// </summary>
        public void GotoInk()
        {
            // The pen mode comes from the provider and is created on its first use there.
            InkBoard.Mode = _desktopBoardModesProvider.PenMode;
            SetTransparentNotHitThrough();
        }

        /// <summary>
        /// 转到橡皮擦模式
        /// </summary>
        public void GotoEraser()
        {
            InkBoard.Mode = _desktopBoardModesProvider.EraserMode;
            SetTransparentNotHitThrough();
        }


        /// <summary>
        /// 清除笔迹
        /// </summary>
        public void CleanInk()
        {
            // Only Ink elements on the current slide are removed; other pages keep their strokes.
            InkBoard.CurrentSlide.RemoveAll<Ink>();
        }

        /// <summary>
        /// 撤销笔迹
        /// </summary>
        public void Undo()
        {
            // Undoes exactly one step; Redo mirrors this.
            InkBoard.UndoRedoProvider.Undo(1);
        }

        /// <summary>
        /// 恢复笔迹
        /// </summary>
        public void Redo()
        {
            InkBoard.UndoRedoProvider.Redo(1);
        }

        /// <summary>
        /// 以字符形式设置笔墨颜色。
        /// </summary>
        /// <param name="color">笔墨颜色。</param>
        public void SetInkColor(string color)
        {
            // Accepts colour names or hex forms such as "#FF0000", parsed by the WPF
            // ColorConverter.
            SetInkColor((Color)ColorConverter.ConvertFromString(color));
        }

        /// <summary>
        /// 设置笔墨颜色。
        /// </summary>
        /// <param name="color">笔墨颜色。</param>
        public void SetInkColor(Color color)
        {
            // Written to the board-wide settings, so the colour applies to the whole board rather
            // than to one slide.
            InkBoard.GetSettings<InkBoardSettings>().InkColor = color;
        }

        /// <summary>
        /// 设置笔墨粗细
        /// </summary>
        /// <param name="thickness"></param>
        public void SetInkThickness(double thickness)
        {
            InkBoard.GetSettings<InkBoardSettings>().InkThickness = thickness;
        }
        /// <summary>
        /// 转到指定的索引，如果index为-1，那么到达插入点的幻灯片位置。
        /// </summary>
        /// <param name="index">幻灯片的索引，从 0 开始索引。</param>
        public void GoToSlide(int index)
        {
            // Example: with 2 slides and index 4, 4 - 2 + 1 = 3 transparent slides are inserted,
            // giving indices 0 to 4, and then the board goes to slide 4.
            var slideCount = InkBoard.Slides.Count;
            if (slideCount <= index)
                /* 如果幻灯片比指定索引要少，那就插入空白
                 * 幻灯片直到刚好在使索引合法所需的位置
                 */
                InkBoard.Insert(Enumerable.Repeat(0, index - slideCount + 1)
                    .Select(x => new Slide { BackgroundInfo = new MediaBrushInfo(Brushes.Transparent) })
                    .ToList());
            InkBoard.GoTo(index);
        }

        /// <summary>
        /// 清空幻灯片，执行后将会只剩一个空白幻灯片。
        /// </summary>
        public void ClearSlides()
        {
            // The board is reset to a single transparent slide.
            InkBoard.Clear(new Slide { BackgroundInfo = new MediaBrushInfo(Brushes.Transparent) });
        }

        /// <summary>
        /// 更新窗体的位置和尺寸。
        /// </summary>
        /// <param name="point">窗体的位置。如果为 null，那么不会修改窗体当前的位置。</param>
        /// <param name="size">窗体的大小。如果为 null，那么不会修改窗体当前的尺寸。</param>
        public virtual void UpdateWindowPosition(Point? point = null, Size? size = null)
        {
            // Position and size are changed only while full screen is ended. Null arguments leave
            // those values as they are.
            FullScreenHelper.EndFullScreen(this);
            if (point.HasValue)
            {
                Left = point.Value.X;
                Top = point.Value.Y;
            }

            if (size.HasValue)
            {
                Width = size.Value.Width;
                Height = size.Value.Height;
            }

            FullScreenHelper.StartFullScreen(this);
        }

        private void DesktopBoardWindow_Closing(object sender, CancelEventArgs e)
        {
            // Disposing the provider on Closing switches off the pen mode, if it was created.
            IsClosing = true;
            _desktopBoardModesProvider.Dispose();
        }

        private void DesktopBoardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IsClosing = false;
            UpdateWindowPosition();
        }
    }

    /// <summary>
    /// Mode used by GotoSelect. It adds nothing to Mode itself.
    /// </summary>
    internal class DesktopMode : Mode
    {
        public DesktopMode()
        {
        }
    }
}
