/*
 * Base class for the left and right annotation toolbars. It turns button clicks into events for
 * the host: pen or eraser mode, save, exit, clear ink, and color or thickness changes. It also
 * owns the popups shown beside the toolbar. The pen settings panel is created once and shared by
 * its popup and the public select methods. Popups are created on the first repeat click of the
 * active mode button, and all are kept in _popups so that one popup opening, or a drag, closes the
 * others. A second group of mouse handlers moves the hosting window through Win32, keeping it
 * inside its owner window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Sytazo.Windows.Native;
using Sytazo.Windows.Native.Win32;
using Point = System.Windows.Point;
using Rectangle = Sytazo.Windows.Native.Win32.Rectangle;

namespace DesktopAnnotation;

public abstract class ToolBarControl : UserControl
{
    #region Fields

    /// <summary>
    /// Mode of the last pen or eraser click. Clicking the button of the mode already held toggles
    /// that mode's popup; clicking the other button only switches mode.
    /// </summary>
    private DesktopMode _currentDesktopMode;
    private readonly DispatcherTimer _penSettingCloseTimer;
    /// <summary>
    /// Seconds left before the pen popup closes. The timer ticks once a second, so about 5 idle
    /// seconds close it.
    /// </summary>
    private int _penSettingCloseInterval = 5;

    #endregion

    #region Properties

    private DesktopPenPopupBorder _penPopupBorder;
    private Popup _eraserPopup;
    private Popup _penSettingPopup;

    /// <summary>
    /// Every popup created so far; ClosePopup and CloseOtherPopup act on this list.
    /// </summary>
    private readonly List<Popup> _popups = new();
    private readonly ToolBarControlType _toolBarControlType;

    protected ToolBarControl(ToolBarControlType toolBarControlType)
    {
        Stylus.SetIsTapFeedbackEnabled(this, false);
        _toolBarControlType = toolBarControlType;
        _penSettingCloseTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(1),
        };
        _penSettingCloseTimer.Tick += PenSettingCloseTimerOnTick;
    }

    public void ClosePopup()
    {
        _popups.ForEach(popup => popup.IsOpen = false);
    }


    public void SwitchNextColor()
    {
        // Creates the pen panel even if its popup was never opened, so the host can sync or cycle
        // colors before the first open.
        _penPopupBorder ??= CreateDesktopPenPopupBorder();
        _penPopupBorder.SwitchNextColor();
    }

    public void SelectPenColorButton(Color color)
    {
        _penPopupBorder ??= CreateDesktopPenPopupBorder();
        _penPopupBorder.SelectPenColorButton(color);
    }

    public void SelectPenThicknessButton(double thickness)
    {
        _penPopupBorder ??= CreateDesktopPenPopupBorder();
        _penPopupBorder.SelectPenThicknessButton(thickness);
    }

    #endregion

    #region Private Member

    private DesktopPenPopupBorder CreateDesktopPenPopupBorder()
    {
        // Both callbacks re-raise the change as toolbar events, with this toolbar as sender.
        return new DesktopPenPopupBorder(
            color => { PenColorChanged?.Invoke(this, color); },
            thickness => { PenThicknessChanged?.Invoke(this, thickness); })
        {
            Padding = new Thickness(10),
        };
    }

    /// <summary>
    /// If currentPopup has not been created yet and is null, every popup is closed.
    /// </summary>
    protected void CloseOtherPopup(Popup currentPopup)
    {
        _popups.ForEach(popup =>
        {
            if (currentPopup != popup)
            {
                popup.IsOpen = false;
            }
        });
    }

    protected void PenButton_OnChecked(object sender, RoutedEventArgs e)
    {
        CloseOtherPopup(_penSettingPopup);
        PenModeSelected?.Invoke(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Example: from Eraser mode, the first click only sets Ink; a second click opens the popup and
    /// a third closes it.
    /// </summary>
    protected void PenButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (_currentDesktopMode == DesktopMode.Ink)
        {
            if (_penSettingPopup is null)
            {
                _penPopupBorder ??= CreateDesktopPenPopupBorder();
                _penSettingPopup = CreateToolBarPopup(_penPopupBorder);
                _penSettingPopup.Closed += PenSettingPopupOnClosed;
                _penSettingPopup.PreviewMouseDown += PenSettingPopupOnMouseDown;
                _popups.Add(_penSettingPopup);
            }

            _penSettingPopup.IsOpen = !_penSettingPopup.IsOpen;
            if (_penSettingPopup.IsOpen) 
            {
                // Each opening starts a fresh 5-second countdown.
                _penSettingCloseInterval = 5;
                _penSettingCloseTimer.Start();
            }
        }
        _currentDesktopMode = DesktopMode.Ink;
    }

    private void PenSettingCloseTimerOnTick(object sender, EventArgs e)
    {
        _penSettingCloseInterval--;
        if (_penSettingCloseInterval <= 0)
        {
            // The timer keeps ticking until the popup's Closed event stops it in
            // PenSettingPopupOnClosed.
            _penSettingPopup.IsOpen = false;
        }
    }

    private void PenSettingPopupOnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Any mouse press inside the popup, seen in the preview phase, restarts the countdown, so
        // the popup stays open while in use.
        _penSettingCloseInterval = 5;
    }

    private void PenSettingPopupOnClosed(object sender, EventArgs e)
    {
        _penSettingCloseTimer.Stop();
    }

    protected void EraserButton_OnChecked(object sender, RoutedEventArgs e)
    {
        CloseOtherPopup(_eraserPopup);
        EraserModeSelected?.Invoke(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Same two-click pattern as the pen button, but this popup has no timed close.
    /// </summary>
    protected void EraserButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (_currentDesktopMode == DesktopMode.Eraser)
        {
            if (_eraserPopup is null)
            {
                _eraserPopup = CreateToolBarPopup(
                    new DesktopEraserPopupBorder(() => { ClearInk?.Invoke(this, EventArgs.Empty); })
                    {
                        Padding = new Thickness(10),
                    });
                _popups.Add(_eraserPopup);
            }

            _eraserPopup.IsOpen = !_eraserPopup.IsOpen;
        }

        _currentDesktopMode = DesktopMode.Eraser;
    }

    /// <summary>
    /// 创建ToolBar的子菜单
    /// </summary>
    private Popup CreateToolBarPopup(UIElement content)
    {
        // With StaysOpen set, clicks elsewhere do not close the popup. Only the toggle,
        // ClosePopup, CloseOtherPopup or the pen timer close it. It is placed against the
        // toolbar's root content.
        var popup = new Popup
        {
            StaysOpen = true,
            VerticalOffset = 2,
            AllowsTransparency = true,
            Placement = PlacementMode.Custom,
            PlacementTarget = Content as UIElement,
            Child = content,
        };
        // The left toolbar shifts its popups 10 pixels to the right; the right toolbar mirrors
        // this with -10.
        if (_toolBarControlType == ToolBarControlType.Left)
        {
            popup.HorizontalOffset = 10;
            popup.CustomPopupPlacementCallback = PopupPlacement.TopRight(popup);
        }
        else if (_toolBarControlType == ToolBarControlType.Right)
        {
            popup.HorizontalOffset = -10;
            popup.CustomPopupPlacementCallback = PopupPlacement.TopLeft(popup);
        }

        return popup;
    }

    private bool _isMoving;

    private bool _isButtonDown;
    /// <summary>
    /// Set while capture is being released, so any MouseMove raised during Mouse.Capture(null) is
    /// ignored.
    /// </summary>
    private bool _isCaptureNull;

    /// <summary>
    /// Screen coordinates of the cursor at mouse down; the window offsets are measured from here.
    /// </summary>
    private Sytazo.Windows.Native.Win32.Point _startPoint;

    /// <summary>
    /// The cursor must move 10 pixels on either axis before a drag starts, so a plain click on a
    /// button does not move the window.
    /// </summary>
    private const int MinMoveOffset = 10;
    private IntPtr _windowHandle;

    private Rectangle _startRect;

    // 承载ChildControl的Window的做边和顶边坐标
    private Rectangle _ownerRect;

    protected TranslateTransform DragTransform { get; set; }

    /// <summary>
    /// Requires Parent to be a Window that has an Owner. Both rectangles are taken once here and
    /// reused for every move of this drag.
    /// </summary>
    protected void Drag_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        this._isButtonDown = true;

        User32.GetCursorPos(ref this._startPoint);

        var window = this.Parent as Window;
        this._windowHandle = new WindowInteropHelper(window).Handle;
        User32.GetWindowRect(this._windowHandle, ref this._startRect);
        User32.GetWindowRect(new WindowInteropHelper(window.Owner).Handle, ref _ownerRect);
    }

    protected void Drag_OnMouseMove(object sender, MouseEventArgs e)
    {
        if (!this._isButtonDown || this._isCaptureNull)
        {
            return;
        }

        var current = new Sytazo.Windows.Native.Win32.Point();
        User32.GetCursorPos(ref current);

        // Example: start (100,100), cursor now (105,112). Y moved 12, which passes the threshold.
        // Once moving, even smaller offsets keep moving the window.
        var offsetX = current.X - this._startPoint.X;
        var offsetY = current.Y - this._startPoint.Y;

        if (!this._isMoving && Math.Abs(offsetX) < MinMoveOffset && Math.Abs(offsetY) < MinMoveOffset)
        {
            return;
        }

        // Capture keeps mouse moves coming to this element after the cursor leaves it.
        Mouse.Capture(sender as IInputElement);

        // 在拖动过程中隐藏画笔菜单
        this.ClosePopup();

        // Clamps keep the window inside the owner. Example: owner right edge 1920, width 200,
        // proposed left 1800 becomes 1720.
        var left = this._startRect.Left + offsetX;
        var top = this._startRect.Top + offsetY;

        if (left < this._ownerRect.Left)
        {
            left = this._ownerRect.Left;
        }
        else if (left + this._startRect.Width > this._ownerRect.Right)
        {
            left = this._ownerRect.Right - this._startRect.Width;
        }

        if (top < this._ownerRect.Top)
        {
            top = this._ownerRect.Top;
        }
        else if (top + this._startRect.Height > this._ownerRect.Bottom)
        {
            top = this._ownerRect.Bottom - this._startRect.Height;
        }

        // With SWP_NOSIZE and SWP_NOZORDER the zero size and null insert-after handle are ignored,
        // so only the position changes.
        User32.SetWindowPos(this._windowHandle, IntPtr.Zero, left, top, 0, 0,
            SWP.SWP_NOSIZE | SWP.SWP_NOZORDER);

        this._isMoving = true;
    }

    protected void Drag_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        // Capture is only taken once a drag starts, so it only needs releasing then.
        if (this._isMoving)
        {
            this._isMoving = false;
            this._isCaptureNull = true;
            Mouse.Capture(null);
            this._isCaptureNull = false;
        }

        this._isButtonDown = false;
    }

    /// <summary>
    /// Returns the mouse movement since the start, minus any movement the transform has already
    /// applied. The result is clamped so the content stays within this control's bounds.
    /// </summary>
    protected virtual Point GetDragOffset(TranslateTransform startTranslateTransform,
        TranslateTransform currentDragTransform, Point startMousePoint, Point currentMousePoint)
    {
        var offsetX = currentMousePoint.X - startMousePoint.X - (currentDragTransform.X - startTranslateTransform.X);
        var offsetY = currentMousePoint.Y - startMousePoint.Y - (currentDragTransform.Y - startTranslateTransform.Y);

        if (Content is FrameworkElement fe)
        {
            var childRenderLocation = fe.TranslatePoint(new Point(0, 0), this);
            // Example: content at x=5 with offset -20 gives offset -5, so it stops at 0.
            if (childRenderLocation.X + offsetX < 0)
            {
                offsetX = -childRenderLocation.X;
            }

            if (childRenderLocation.Y + offsetY < 0)
            {
                offsetY = -childRenderLocation.Y;
            }

            // Example: width 300, content width 100 at x=150, offset 80. Since 150 > 120, offset
            // becomes 50 and the content ends at x=200.
            if (childRenderLocation.X > ActualWidth - fe.ActualWidth - offsetX)
            {
                offsetX = ActualWidth - fe.ActualWidth - childRenderLocation.X;
            }

            if (childRenderLocation.Y > ActualHeight - fe.ActualHeight - offsetY)
            {
                offsetY = ActualHeight - fe.ActualHeight - childRenderLocation.Y;
            }
        }

        return new Point(offsetX, offsetY);
    }

    #endregion

    #region Public Member

    public abstract void SelectPenButton();

    public abstract void SelectEraserButton();

    public event EventHandler PenModeSelected;
    public event EventHandler EraserModeSelected;
    public event EventHandler SaveAsPicture;
    public event EventHandler Exit;
    public event EventHandler ClearInk;
    public event EventHandler<Color> PenColorChanged;
    public event EventHandler<double> PenThicknessChanged;

    /// <summary>
    /// Any open popup is closed before SaveAsPicture is raised.
    /// </summary>
    protected void SaveButton_OnClick(object sender, RoutedEventArgs e)
    {
        ClosePopup();
        SaveAsPicture?.Invoke(sender, EventArgs.Empty);
    }

    protected void CloseButton_OnClick(object sender, RoutedEventArgs e)
    {
        ClosePopup();
        Exit?.Invoke(sender, EventArgs.Empty);
    }

    #endregion
}
