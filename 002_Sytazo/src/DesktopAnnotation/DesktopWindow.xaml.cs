/*
 * Runs a full-screen drawing surface with a separate toolbar window pinned to its bottom corner.
 * Construction sets up the ink board, then the toolbar, then applies the --color and --thickness
 * command-line values, which need the toolbar to exist already. Once the window handle exists it
 * registers system-wide Alt+Ctrl+Shift digit hotkeys and reads them back through a message hook.
 * Toolbar events and hotkeys both end in the same base-class calls: SetInkColor, SetInkThickness,
 * GotoEraser, CleanInk and GotoInk. Mouse-press flags hold back a hotkey mode switch while a press
 * is in progress, and saving takes a snapshot of the whole desktop into a PNG.
 */
using Sytazo.Linq;
using Sytazo.Paint.DesktopMode;
using Sytazo.Paint.Inks;
using Sytazo.Windows.Input;
using Sytazo.Windows.Localization;
using Sytazo.Windows.Media;
using Sytazo.Windows.Media.Imaging;
using Sytazo.Windows.Native.Win32;
using Sytazo.Windows.Shell;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using DesktopAnnotation.Utils;
using Point = System.Windows.Point;

namespace DesktopAnnotation
{
    public partial class DesktopWindow : DesktopBoardWindow
    {
        /// <summary>
        /// Only ShowNormal sets this, to false; GotoInk reads it to choose between the hit-through
        /// and not-hit-through window states.
        /// </summary>
        public bool IsWriteWithPen { get; private set; }

        /// <summary>
        /// Either the left or the right toolbar layout, picked once in InitializeToolBar; it is
        /// null until then.
        /// </summary>
        private ToolBarControl _toolBarControl;
        private ToolBarWindow _toolBarWin;

        /// <summary>
        /// Matched case-insensitively, and the argument that follows it is taken as the value.
        /// </summary>
        private const string ColorCommandLineArg = "--color";
        private const string ThicknessCommandLineArg = "--thickness";
        
        /// <summary>
        /// True from a mouse-down in PenMode until the next mouse-up; while it is set, the eraser
        /// hotkey is ignored.
        /// </summary>
        private bool _isPenPress = false;
        /// <summary>
        /// Set by a mouse-down in any mode other than PenMode; while it is set, the pen hotkey
        /// waits for the erase to complete.
        /// </summary>
        private bool _isErasingPress = false;
        /// <summary>
        /// Stops EraserMode_ErasingCompleted from running again while it is already switching to
        /// the pen.
        /// </summary>
        private bool _isErasingCompletedFinish;

        [DllImport("user32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// WM_HOTKEY carries these ids in wParam, and HwndHook switches on them.
        /// </summary>
        private const int SwitchNextColorEventId = 9003;
        private const int SwitchPenModeEventId = 9001;
        private const int SwitchEraserModeEventId = 9002;

        /// <summary>
        /// One instance is reused every time GotoInk puts the board back into pen mode.
        /// </summary>
        private readonly SoftPenMode _softPenMode = new SoftPenMode();

        public DesktopWindow()
        {
            // Initialize uses InkBoard and InkBorder, so it must come after InitializeComponent.
            InitializeComponent();

            ShowInTaskbar = false;
            FullScreenHelper.StartFullScreen(this);
            Initialize();
            //不知道为什么直接使用InkBoard的LostMouseCapture事件会造成在切换笔触模式的时候弹出的快捷菜单无法收回
            this.MouseDown += DesktopWindow_MouseDown;
            this.MouseUp += DesktopWindow_MouseUp;
            // These two handlers keep CurrentRect in step with the window's real bounds.
            this.LocationChanged += OnLocationChangedUpdateRect;
            this.SizeChanged += OnSizeChangedUpdateRect;
        }

        /// <summary>
        /// Overridden with an empty body, so callers going through the base class cannot move or
        /// resize this window.
        /// </summary>
        public override void UpdateWindowPosition(Point? point = null, Size? size = null)
        {
            // nothing
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The native handle exists by this point, so the hook and hotkeys can be attached to
            // it.
            base.OnSourceInitialized(e);

            var hwnd = new WindowInteropHelper(this).Handle;
            HwndSource hwndSource = HwndSource.FromHwnd(hwnd);
            hwndSource?.AddHook(HwndHook);

            //快捷键初始化
            RegisterHotKey(hwnd, SwitchNextColorEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.D9));
            // Each action is bound to both the top-row digit and the numpad digit, using the Alt
            // (0x0001), Ctrl (0x0002) and Shift (0x0004) modifier flags. For example,
            // Alt+Ctrl+Shift+7 selects the eraser. Pen mode is bound to both 6 and 8.
            RegisterHotKey(hwnd, SwitchNextColorEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.NumPad9));
            RegisterHotKey(hwnd, SwitchPenModeEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.D6));
            RegisterHotKey(hwnd, SwitchPenModeEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.NumPad6));
            RegisterHotKey(hwnd, SwitchPenModeEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.D8));
            RegisterHotKey(hwnd, SwitchPenModeEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.NumPad8));
            RegisterHotKey(hwnd, SwitchEraserModeEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.D7));
            RegisterHotKey(hwnd, SwitchEraserModeEventId, 0x0001 | 0x0002 | 0x0004,
                (uint) KeyInterop.VirtualKeyFromKey(Key.NumPad7));
        }

        /// <summary>
        /// Reacts only to WM_HOTKEY (0x0312) and leaves handled false, so every message still
        /// reaches normal processing.
        /// </summary>
        private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x0312)
            {
                var id = wParam.ToInt32();
                switch (id)
                {
                    case SwitchNextColorEventId:
                        SwitchNextColor();
                        break;
                    case SwitchPenModeEventId:
                        SwitchPenMode();
                        break;
                    case SwitchEraserModeEventId:
                        SwitchEraserMode();
                        break;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// The hotkeys are unregistered while the handle is still valid, before the base close
        /// runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            UnregisterHotKey(hwnd, SwitchNextColorEventId);
            UnregisterHotKey(hwnd, SwitchPenModeEventId);
            UnregisterHotKey(hwnd, SwitchEraserModeEventId);
            
            // Null when construction failed before InitializeToolBar ran.
            _toolBarWin?.Close();

            WindowStateManager.OnClose();

            base.OnClosed(e);
        }

        /// <summary>
        /// Any button release clears both flags, whatever mode is active.
        /// </summary>
        private void DesktopWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _isPenPress = false;
            _isErasingPress = false;
        }

        /// <summary>
        /// Every mode that is not PenMode counts as erasing here, not just EraserMode.
        /// </summary>
        private void DesktopWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (InkBoard.Mode is PenMode)
            {
                _isPenPress = true;
            }
            else
            {
                _isErasingPress = true;
            }
        }

        /// <summary>
        /// Order matters: the board first, then the toolbar, then the command-line values, since
        /// those select toolbar buttons through _toolBarControl.
        /// </summary>
        private void Initialize()
        {
            InitializeBoard();
            // Any argument after the executable path that contains "Right", case-sensitively (for
            // example "--layout=Right"), picks the right-hand toolbar.
            var isRightLayout = Environment.GetCommandLineArgs().Skip(1).Any(arg => arg.Contains("Right"));
            InitializeToolBar(isRightLayout);
            TopPromptControl.ShowHint(Lang.Get("Lang.EnterPenMode"));
            InitializeByCommandLineArgs();
            var inkSettings = InkBoard.GetSettings<InkBoardSettings>();
            inkSettings.IgnorePressure = true;
        }

        private void InitializeByCommandLineArgs()
        {
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            SetPenColorByCommandLineArgs(commandLineArgs);
            SetStrokeThicknessByCommandLineArgs(commandLineArgs);
        }

        /// <summary>
        /// Given "app.exe --COLOR #ff8b00", the case-insensitive search finds "--COLOR" at index 1,
        /// and index 2 holds the colour. A missing flag leaves the pen unchanged. A flag in last
        /// position, an empty value, or a string that ColorConverter rejects all throw out of the
        /// constructor.
        /// </summary>
        private void SetPenColorByCommandLineArgs(string[] commandLineArgs)
        {
            var colorArg = commandLineArgs.FirstOrDefault(t =>
                t.Equals(ColorCommandLineArg, StringComparison.InvariantCultureIgnoreCase));

            if (string.IsNullOrEmpty(colorArg))
            {
                return;
            }

            var index = commandLineArgs.FirstIndexOf(t => t.Equals(colorArg));
            index++;
            if (index >= commandLineArgs.Length)
            {
                throw new NotSupportedException("笔颜色值为空，请输入正确的笔颜色值，例如#ffffff");
            }

            var colorString = commandLineArgs[index];
            if (!string.IsNullOrEmpty(colorString))
            {
                try
                {
                    var convertFromString = ColorConverter.ConvertFromString(colorString);
                    // A value that converts to something other than a Color is skipped without any
                    // error.
                    if (convertFromString is Color color)
                    {
                        SetInkColor(color);
                        _toolBarControl.SelectPenColorButton(color);
                    }
                }
                catch (FormatException)
                {
                    throw new ArgumentException(
                        $@"输入的{colorString}为非标准颜色字符串，请输入正确的颜色字符串，例如#ff8b00",
                        nameof(colorString));
                }
            }
            else
            {
                throw new NotSupportedException("笔颜色值为空，请输入正确的笔颜色值，例如#ffffff");
            }
        }


        /// <summary>
        /// double.TryParse uses the current culture here, so "2.5" parses only where "." is the
        /// decimal separator. A value that fails to parse throws instead of falling back to a
        /// default.
        /// </summary>
        private void SetStrokeThicknessByCommandLineArgs(string[] commandLineArgs)
        {
            var thicknessArg = commandLineArgs.FirstOrDefault(t =>
                t.Equals(ThicknessCommandLineArg, StringComparison.InvariantCultureIgnoreCase));
            if (string.IsNullOrEmpty(thicknessArg))
            {
                return;
            }

            var index = commandLineArgs.FirstIndexOf(t => t.Equals(thicknessArg));
            index++;
            if (index >= commandLineArgs.Length)
            {
                throw new NotSupportedException("没有输入笔粗细，请输入正确的笔粗细，例如2");
            }

            var thicknessString = commandLineArgs[index];
            if (double.TryParse(thicknessString, out var thickness))
            {
                SetInkThickness(thickness);
                _toolBarControl.SelectPenThicknessButton(thickness);
            }
            else
            {
                throw new NotSupportedException($"输入粗细{thicknessString}格式错误，请输入正确的笔粗细，例如2");
            }
        }

        /// <summary>
        /// Also hooks mouse-down on the board so that drawing closes any open toolbar popup.
        /// </summary>
        private void InitializeBoard()
        {
            var inkSettings = InkBoard.GetSettings<InkBoardSettings>();
            inkSettings.IgnorePressure = true;
            InkBorder.Child = InkBoard;
            InkBoard.MouseDown += InkBoardOnMouseDown;
            InkBorder.SetValue(TouchCursor.IsTouchCursorVisibleProperty, TouchCursor.CursorMode.Ink);
        }

        /// <summary>
        /// Owner keeps the toolbar above this full-screen window. EnsureHandle creates the
        /// toolbar's HWND before Show, because without it UpdateToolBarLocation would see a zero
        /// handle and skip positioning.
        /// </summary>
        private void InitializeToolBar(bool isRightLayout)
        {
            _toolBarControl = isRightLayout ? (ToolBarControl) new RightToolBarControl() : new LeftToolBarControl();
            _toolBarControl.PenModeSelected += OnPenModeSelected;
            _toolBarControl.EraserModeSelected += OnEraserModeSelected;
            _toolBarControl.SaveAsPicture += OnSaveAsPicture;
            _toolBarControl.PenColorChanged += OnPenColorChanged;
            _toolBarControl.PenThicknessChanged += OnPenThicknessChanged;
            _toolBarControl.ClearInk += OnClearInk;
            _toolBarControl.Exit += OnExit;
            _toolBarWin = new ToolBarWindow(_toolBarControl) {Owner = this};
            new WindowInteropHelper(_toolBarWin).EnsureHandle();
            UpdateToolBarLocation(isRightLayout);
            // The toolbar is re-pinned every time this window moves or resizes.
            LocationChanged += (_, _) => UpdateToolBarLocation(isRightLayout);
            SizeChanged += (_, _) => UpdateToolBarLocation(isRightLayout);

            // The toolbar starts with the pen selected and the thickness from
            // PenSettings.PenWeight.
            _toolBarControl.SelectPenButton();
            _toolBarControl.SelectPenThicknessButton(PenSettings.PenWeight);
            _toolBarWin.Show();
        }

        /// <summary>
        /// Works in physical pixels from GetWindowRect, scaled by the window's DPI. At 96 dpi the
        /// toolbar is 0.8333×96 = 80 high and 2.5×96 = 240 wide; at 144 dpi it is 120 by 360. It
        /// sits on the bottom edge, flush left or flush right. Nothing happens while either handle
        /// is still zero.
        /// </summary>
        private void UpdateToolBarLocation(bool isRightLayout)
        {
            var mainHwnd = new WindowInteropHelper(this).Handle;
            var toolHwnd = new WindowInteropHelper(_toolBarWin).Handle;
            Rectangle mainRect = default;

            if (mainHwnd != IntPtr.Zero && toolHwnd != IntPtr.Zero)
            {
                User32.GetWindowRect(mainHwnd, ref mainRect);
                var dpi = User32.GetDpiForWindow(mainHwnd);

                var toolBarHeight = 0.8333333333333334 * dpi;
                var toolBarTop = (int) Math.Round(mainRect.Bottom - toolBarHeight);

                var toolBarWidth = 2.5 * dpi;
                var toolBarLeft = isRightLayout
                    ? (int) Math.Round(mainRect.Right - toolBarWidth)
                    : mainRect.Left;

                // Only the position changes; size and z-order are left alone.
                User32.SetWindowPos(toolHwnd, IntPtr.Zero, toolBarLeft, toolBarTop, 0, 0,
                    SetWindowPosFlags.IgnoreResize | SetWindowPosFlags.IgnoreZOrder);
            }
        }

        private void OnClearInk(object sender, EventArgs e)
        {
            CleanInk();
            // After clearing, the toolbar goes back to the pen selection.
            _toolBarControl.SelectPenButton();
        }

        private void InkBoardOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _toolBarControl?.ClosePopup();
        }

        private void OnPenThicknessChanged(object sender, double thickness)
        {
            SetInkThickness(thickness);
        }

        private void OnPenColorChanged(object sender, Color color)
        {
            SetInkColor(color);
        }

        private void OnPenModeSelected(object sender, EventArgs e)
        {
            GotoInk();
        }

        private void OnEraserModeSelected(object sender, EventArgs e)
        {
            GotoEraser();
        }

        private void OnSaveAsPicture(object sender, EventArgs e)
        {
            SaveInk();
        }

        private void OnExit(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reads the Visibility property rather than e.NewValue. While the hint shows, the window
        /// catches input so the hint can be clicked. Once the hint hides, hit-through returns only
        /// in pen-input mode while the board is in PenMode.
        /// </summary>
        private void SuccessfulSaveHint_IsVisibleChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (SuccessfulSaveHint.Visibility == Visibility.Visible)
            {
                SetTransparentNotHitThrough();
            }
            else
            {
                if (IsWriteWithPen && InkBoard.Mode is PenMode)
                {
                    SetTransparentHitThrough();
                }
            }
        }

        private void SuccessfulSaveHint_OnSavePathOpened(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Hides the toolbar so it stays out of the desktop snapshot. The snapshot is encoded to
        /// PNG in memory only to compare its size against the drive's free space, then saved. Every
        /// failure shows the SaveFailed hint. The finally block shows the toolbar again even after
        /// the early out-of-space return.
        /// </summary>
        private void SaveInk()
        {
            TopPromptControl.ShowHint(Lang.Get("Lang.Saving"));

            // This call also creates the target folder if it is missing.
            var desFilePath = ExportPictureHelper.GetDefaultExportFilePath();
            SuccessfulSaveHint.SavePath = desFilePath;

            var hideToolbar = false;
            try
            {
                //背景板会遮挡选择界面窗体所以最先隐藏
                _toolBarWin.Hide();
                hideToolbar = true;

                var source = Snapshot.Take(User32.GetDesktopWindow());
                //判断文件是否可以保存
                var fileInfo = new FileInfo(desFilePath);
                // When there is no root name, DriveInfo receives "", and any exception it throws
                // lands in the catch below.
                var driveInfo = new DriveInfo(fileInfo.Directory?.Root.Name ?? "");
                if (driveInfo.AvailableFreeSpace < source.ToMemoryStream(ImageFormat.Png).Length)
                {
                    TopPromptControl.ShowHint(Lang.Get("Lang.SaveFailedNotEnoughSpace"));
                    return;
                }

                source.SaveToFile(desFilePath, true);

                TopPromptControl.CloseHint();
                SuccessfulSaveHint.Visibility = Visibility.Visible;
            }
            catch (Exception)
            {
                TopPromptControl.ShowHint(Lang.Get("Lang.SaveFailed"));
            }
            finally
            {
                // The toolbar is shown again only if this method hid it and this window is still
                // visible.
                if (hideToolbar && IsVisible)
                {
                    _toolBarWin.Show();
                }
            }
        }

        /// <summary>
        /// Always switches the board to the shared SoftPenMode, then picks hit-through or
        /// not-hit-through from IsWriteWithPen.
        /// </summary>
        public void GotoInk()
        {
            InkBoard.Mode = _softPenMode;
            if (IsWriteWithPen)
            {
                SetTransparentHitThrough();
            }
            else
            {
                SetTransparentNotHitThrough();
            }
        }

        private void SwitchNextColor()
        {
            // Outside PenMode the color hotkey does nothing.
            if (InkBoard.Mode is PenMode)
            {
                _toolBarControl.SwitchNextColor();
            }
        }
        
        private void SwitchEraserMode()
        {
            // Ignored while a press that began in PenMode is still down.
            if (_isPenPress)
            {
                return;
            }
            
            // The toolbar selection is updated before the mode, so the two stay in step.
            _toolBarControl.SelectEraserButton();
            GotoEraser();
        }
        
        private void SwitchPenMode()
        {
            // A hotkey can arrive while another window has focus, so this window is activated
            // first.
            if (!IsActive)
            {
                Activate();
            }
            
            if (!_isErasingPress)
            {
                SwitchPenModeInner();
            }
            else
            {
                // During an erase press the switch waits for the erase to finish. Removing the
                // handler before adding it keeps repeated hotkey presses down to a single
                // subscription. If the current mode is not an EraserMode, the hotkey is dropped.
                if (InkBoard.Mode is EraserMode eraserMode)
                {
                    eraserMode.ErasingCompleted -= EraserMode_ErasingCompleted;
                    eraserMode.ErasingCompleted += EraserMode_ErasingCompleted;
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself so that it switches only once per deferred request.
        /// </summary>
        private void EraserMode_ErasingCompleted(object sender, ErasingCompletedEventArgs e)
        {
            if (_isErasingCompletedFinish)
            {
                return;
            }

            if (InkBoard.Mode is EraserMode eraserMode)
            {
                eraserMode.ErasingCompleted -= EraserMode_ErasingCompleted;
            }

            _isErasingCompletedFinish = true;
            SwitchPenModeInner();
            _isErasingCompletedFinish = false;
        }

        private void SwitchPenModeInner()
        {
            _toolBarControl.SelectPenButton();
            GotoInk();
        }

        /// <summary>
        /// Clearing IsWriteWithPen makes GotoInk choose the not-hit-through state before the window
        /// is shown.
        /// </summary>
        public void ShowNormal()
        {
            IsWriteWithPen = false;
            SwitchPenModeInner();
            Show();
        }

        /// <summary>
        /// Physical-pixel bounds from GetWindowRect. They stay all zero until the first location or
        /// size change.
        /// </summary>
        public Rect CurrentRect { get; private set; } = new Rect(0,0,0,0);
        
        /// <summary>
        /// Logger.InitLogger must run before this fires, since Logger.Instance starts out null.
        /// </summary>
        private void OnLocationChangedUpdateRect(object sender, EventArgs e)
        {
            Rectangle rect = default;
            if (User32.GetWindowRect(new WindowInteropHelper(this).Handle, ref rect))
            {
                CurrentRect = new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
                Logger.Instance.Message(
                    $"[DesktopWindow] LocationChanged: Update Window Rect {rect.Left} {rect.Top} {rect.Width} {rect.Height}",
                    ".ctor");
            }
        }

        /// <summary>
        /// Same update as OnLocationChangedUpdateRect, with a different label in the log.
        /// </summary>
        private void OnSizeChangedUpdateRect(object sender, SizeChangedEventArgs e)
        {
            Rectangle rect = default;
            if (User32.GetWindowRect(new WindowInteropHelper(this).Handle, ref rect))
            {
                CurrentRect = new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
                Logger.Instance.Message(
                    $"[DesktopWindow] SizeChanged: Update Window Rect {rect.Left} {rect.Top} {rect.Width} {rect.Height}",
                    ".ctor");
            }
        }
    }
}
