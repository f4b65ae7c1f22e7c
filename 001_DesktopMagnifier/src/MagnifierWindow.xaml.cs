/*
 * Covers the current screen with a frozen snapshot and lays a magnifier over it. RootGrid sits on
 * RootCanvas, and its MagnifierRectangle is filled by a brush whose Viewbox selects a smaller,
 * centred region of the same snapshot. Mouse drags on the rectangle move RootGrid, and drags on
 * the four corner thumbs resize MagnifierBorder about its centre. Touch and the wheel change
 * _enlargementFactor and can also move the grid. Every change ends in UpdateMagnifierImageViewBox,
 * either directly or through a LayoutUpdated handler attached for the length of a gesture, and
 * AdjustMagnifierPosition keeps the centre inside the window and places the button bar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Sytazo.Windows.Input;
using Sytazo.Windows.Media;
using Sytazo.Windows.Native.Win32;
using Point = System.Windows.Point;

namespace DesktopMagnifier
{
	/// <summary>
	/// MagnifierWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MagnifierWindow
	{
		#region 宏定义、成员变量及构造

		/// <summary>
		/// 放大倍数
		/// </summary>
		private double _enlargementFactor = 2.0;

		/// <summary>
		/// 最小放大倍数
		/// </summary>
		private double _minEnlargementFactor = 1.0;

		/// <summary>
		/// 最大放大倍数
		/// </summary>
		private double _maxEnlargementFactor = 3;

		/// <summary>
		/// 功能菜单栏与放大区域的垂直边距
		/// </summary>
		private int _buttonBorderVerticalAlignmentMargin = -68;

		/// <summary>
		/// 功能菜单栏与放大区域的水平边距
		/// </summary>
		private int _buttonBorderHorizontalAlignmentMargin = 14;

		/// <summary>
		/// 放大区域起始位置
		/// </summary>
		private Point _mouseStartPoint;

		/// <summary>
		/// 放大矩形起始位置
		/// </summary>
		private Point _rectangleStartPoint;

		/// <summary>
		/// 放大镜宽度
		/// </summary>
		private double _magnifierBorderWidth;

		/// <summary>
		/// 放大镜高度
		/// </summary>
		private double _magnifierBorderHeight;

		/// <summary>
		/// 缩放框上鼠标左键是否按下
		/// </summary>
		private bool _isMagnifierBorderMouseLeftButtonDown;

		/// <summary>
		/// 矩形框上鼠标左键是否按下
		/// </summary>
		private bool _isMagnifierRectangleMouseLeftButtonDown;

		/// <summary>
		/// 以调暗背景启动的命令行参数
		/// </summary>
		private const string CommandLineArg = "--light";

		/// <summary>
		/// 构造
		/// </summary>
		public MagnifierWindow()
		{
			InitializeComponent();

			DataContext = this;

			Loaded += Magnifier_Loaded;
			// Any size or position change fits the window to its screen again, and SetWindowRect
			// also resets MagnifierBorder to its default square, so a thumb resize is lost when
			// these fire.
			SizeChanged += (s, e) => { SetWindowRect(); };
			LocationChanged += (s, e) => { SetWindowRect(); };
			PreviewKeyDown += Magnifier_PreviewKeyDown;
			// Clearing both brush sources on unload drops this window's references to the snapshot
			// image.
			Unloaded += (s, e) =>
			{
				RootCanvasBackgroundImage.ImageSource = null;
				MagnifierImage.ImageSource = null;
			};
			CloseButton.Click += (s, e) => { Close(); };

			//检查是否带有调暗背景的命令行参数
			var commandLineArgs = Environment.GetCommandLineArgs();
			// GetCommandLineArgs puts the executable path at index 0, so only the first real
			// argument is compared, ignoring case; a match starts dimmed with the toggle checked.
			if (commandLineArgs.Length > 1 && commandLineArgs[1].Equals(CommandLineArg,StringComparison.InvariantCultureIgnoreCase))
				BeginHiddenBackgroundImageStoryboard();
		}

		#endregion

		#region 初始化

		/// <summary>
		/// The corner radius is cleared first, and the screen rect is read before
		/// InitializeMagnifierWindow resizes the window; the grid is centred only after that
		/// resize.
		/// </summary>
		private void Magnifier_Loaded(object sender, RoutedEventArgs e)
		{
			SetMagnifierShapeToRectangle();

			var currentScreenRect = ScreenExtension.GetCurrentScreenRect(this);

			InitializeMagnifierWindow();

			//RootGrid坐标使用窗口起始坐标系
			Canvas.SetLeft(RootGrid, currentScreenRect.Left - Left + (currentScreenRect.Width - MagnifierRectangle.ActualWidth) / 2);
			// With a 1920 by 1080 screen, Left 0 and a 400 by 400 rectangle, the grid goes to
			// (760, 340); centring uses the rectangle's ActualWidth, not the grid's.
			Canvas.SetTop(RootGrid, currentScreenRect.Top - Top + (currentScreenRect.Height - MagnifierRectangle.ActualHeight) / 2);

			UpdateMagnifierImageViewBox();

			// Screens wider than AdaptiveValues.Uhd.Width (3000) get a larger gap between the bar
			// and the magnifier and a wider edge margin for the bar.
			if (currentScreenRect.Width > AdaptiveValues.Uhd.Width)
			{
				_buttonBorderVerticalAlignmentMargin = -100;
				_buttonBorderHorizontalAlignmentMargin = 20;
			}
		}

		/// <summary>
		/// The desktop window handle is passed to Snapshot.Take, and both brushes share the one
		/// image, so the background and the zoomed view show the same frozen frame.
		/// </summary>
		private void InitializeMagnifierWindow()
		{
			var hWnd = User32.GetDesktopWindow();
			RootCanvasBackgroundImage.ImageSource = Snapshot.Take(hWnd);
			MagnifierImage.ImageSource = RootCanvasBackgroundImage.ImageSource;

			SetWindowRect();
		}

		/// <summary>
		/// Uses Bounds rather than WorkingArea, so the window covers the whole screen it is on, and
		/// then resets the magnifier size for that height.
		/// </summary>
		private void SetWindowRect()
		{
			var currentScreenRect = ScreenExtension.GetCurrentScreenRect(this);

			WindowStartupLocation = WindowStartupLocation.Manual;

			//使窗口覆盖当前屏幕
			Left = currentScreenRect.Left;
			Top = currentScreenRect.Top;

			Width = currentScreenRect.Width;
			Height = currentScreenRect.Height;

			AdjustMagnifierBorder();
		}

		/// <summary>
		/// The XAML gives the rectangle corner radii of 10; setting both to 0 makes the zoomed area
		/// square-cornered.
		/// </summary>
		private void SetMagnifierShapeToRectangle()
		{
			MagnifierRectangle.RadiusX = 0;
			MagnifierRectangle.RadiusY = 0;
		}

		#endregion

		#region 事件处理

		/// <summary>
		/// PreviewKeyDown tunnels down from the window, so Escape closes it even while a child such
		/// as the toggle has focus.
		/// </summary>
		private void Magnifier_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Escape) return;

			e.Handled = true;

			Close();
		}

		/// <summary>
		/// A ToggleButton has already flipped IsChecked when Click fires, so SwitchLight reads the
		/// new state.
		/// </summary>
		private void ChangeBackgroundImageCheckBox_OnClick(object sender, RoutedEventArgs e)
		{
			SwitchLight();
		}

		#region 矩形框

		/// <summary>
		/// Saves the press point in window coordinates and the grid's Canvas position as the base
		/// for the drag. RootCanvas wires this same handler, so a press on the background also
		/// starts a drag; Handled stops a press on the rectangle from reaching the canvas a second
		/// time.
		/// </summary>
		private void MagnifierRectangle_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;

			DeviceInput.CaptureDevice(MagnifierRectangle);

			_mouseStartPoint = e.GetPosition(this);
			_rectangleStartPoint.X = Canvas.GetLeft(RootGrid);
			_rectangleStartPoint.Y = Canvas.GetTop(RootGrid);

			_isMagnifierRectangleMouseLeftButtonDown = true;

			LayoutUpdated += Magnifier_LayoutUpdated;
		}

		/// <summary>
		/// Uses the total offset since the press, added to the saved start. For example, a press at
		/// (500, 400) with the grid at (760, 340) and a move to (520, 390) asks for (780, 330)
		/// before clamping.
		/// </summary>
		private void MagnifierRectangle_OnMouseMove(object sender, MouseEventArgs e)
		{
			e.Handled = true;

			if (!_isMagnifierRectangleMouseLeftButtonDown) return;

			var mouseCurrentPoint = e.GetPosition(this);
			var offset = mouseCurrentPoint - _mouseStartPoint;

			var x = _rectangleStartPoint.X + offset.X;
			var y = _rectangleStartPoint.Y + offset.Y;

			UpdateMagnifierPosition(new Point(x, y));
		}

		/// <summary>
		/// Clears the flag so later moves are ignored, then detaches the LayoutUpdated handler
		/// attached at the press.
		/// </summary>
		private void MagnifierRectangle_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;

			_isMagnifierRectangleMouseLeftButtonDown = false;

			LayoutUpdated -= Magnifier_LayoutUpdated;

			DeviceInput.ReleaseDeviceCapture(MagnifierRectangle);
		}

		#endregion 

		#region 缩放框

		/// <summary>
		/// Every thumb wires this handler, so sender is the pressed thumb Border. The saved size,
		/// grid position and press point are what the move handler measures against.
		/// </summary>
		private void MagnifierBorder_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;

			if (sender is Border thumbBorder)
				DeviceInput.CaptureDevice(thumbBorder);

			_magnifierBorderWidth = MagnifierBorder.ActualWidth;
			_magnifierBorderHeight = MagnifierBorder.ActualHeight;

			_rectangleStartPoint.X = Canvas.GetLeft(RootGrid);
			_rectangleStartPoint.Y = Canvas.GetTop(RootGrid);
			_mouseStartPoint = e.GetPosition(this);

			_isMagnifierBorderMouseLeftButtonDown = true;

			LayoutUpdated += Magnifier_LayoutUpdated;
		}

		private void MagnifierBorder_OnMouseMove(object sender, MouseEventArgs e)
		{
			e.Handled = true;

			if (!_isMagnifierBorderMouseLeftButtonDown) return;

			// The Ellipse inside each thumb is not hit-test visible, so OriginalSource is the
			// thumb Border itself, and its Name selects the corner.
			if (!(e.OriginalSource is Border sourceBorder)) return;

			var name = sourceBorder.Name;

			var mouseCurrentPoint = e.GetPosition(this);

			var offset = mouseCurrentPoint - _mouseStartPoint;

			// Each corner changes the size by twice the pointer offset and shifts the grid by one
			// offset the other way, so the centre stays put. For example, dragging the
			// bottom-right thumb 30 to the right turns a width of 450 into 510 and moves the grid
			// 30 left. A dimension changes only while its new value lies strictly between the Min
			// (100 in XAML) and Max (the window size); otherwise it keeps its last value.
			switch (name)
			{
				case "LeftTopThumbBorder":
				{
					if (_magnifierBorderWidth - offset.X * 2 > MagnifierBorder.MinWidth &&
					    _magnifierBorderWidth - offset.X * 2 < MagnifierBorder.MaxWidth)
					{
						MagnifierBorder.Width = _magnifierBorderWidth - offset.X * 2;

						Canvas.SetLeft(RootGrid, _rectangleStartPoint.X + offset.X);
					}

					if (_magnifierBorderHeight - offset.Y * 2> MagnifierBorder.MinHeight &&
					    _magnifierBorderHeight - offset.Y * 2 < MagnifierBorder.MaxHeight)
					{
						MagnifierBorder.Height = _magnifierBorderHeight - offset.Y * 2;

						Canvas.SetTop(RootGrid, _rectangleStartPoint.Y + offset.Y);
					}

					break;
				}
				case "RightTopThumbBorder":

					if  (_magnifierBorderWidth + offset.X * 2 > MagnifierBorder.MinWidth &&
					    _magnifierBorderWidth + offset.X * 2 < MagnifierBorder.MaxWidth)
					{
						MagnifierBorder.Width = _magnifierBorderWidth + offset.X * 2;

						Canvas.SetLeft(RootGrid, _rectangleStartPoint.X - offset.X);
					}

					if (_magnifierBorderHeight - offset.Y * 2 > MagnifierBorder.MinHeight &&
					    _magnifierBorderHeight - offset.Y * 2 < MagnifierBorder.MaxHeight)
					{
						MagnifierBorder.Height = _magnifierBorderHeight - offset.Y * 2;

						Canvas.SetTop(RootGrid, _rectangleStartPoint.Y + offset.Y);
					}

					break;
				case "LeftBottomThumbBorder":
					if  (_magnifierBorderWidth - offset.X * 2 > MagnifierBorder.MinWidth &&
					    _magnifierBorderWidth - offset.X * 2 < MagnifierBorder.MaxWidth)
					{
						MagnifierBorder.Width = _magnifierBorderWidth - offset.X * 2;

						Canvas.SetLeft(RootGrid, _rectangleStartPoint.X + offset.X);
					}

					if (_magnifierBorderHeight + offset.Y * 2 > MagnifierBorder.MinHeight &&
					    _magnifierBorderHeight + offset.Y * 2 < MagnifierBorder.MaxHeight)
					{
						MagnifierBorder.Height = _magnifierBorderHeight + offset.Y * 2;

						Canvas.SetTop(RootGrid, _rectangleStartPoint.Y - offset.Y);
					}

					break;
				case "RightBottomThumbBorder":
					if (_magnifierBorderWidth + offset.X * 2 > MagnifierBorder.MinWidth &&
					    _magnifierBorderWidth + offset.X * 2 < MagnifierBorder.MaxWidth)
					{
						MagnifierBorder.Width = _magnifierBorderWidth + offset.X * 2;

						Canvas.SetLeft(RootGrid, _rectangleStartPoint.X - offset.X);
					}
					if (_magnifierBorderHeight + offset.Y * 2 > MagnifierBorder.MinHeight &&
					    _magnifierBorderHeight + offset.Y * 2 < MagnifierBorder.MaxHeight)
					{
						MagnifierBorder.Height = _magnifierBorderHeight + offset.Y * 2;

						Canvas.SetTop(RootGrid, _rectangleStartPoint.Y - offset.Y);
					}

					break;
			}

			// A resize can push the grid's bottom past the window, so the bar's top or bottom
			// placement is checked again with the new top.
			AdjustButtonVerticalPosition(Canvas.GetTop(RootGrid));
		}

		private void MagnifierBorder_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;

			_isMagnifierBorderMouseLeftButtonDown = false;

			LayoutUpdated -= Magnifier_LayoutUpdated;

			if (!(sender is Border thumbBorder)) return;

			DeviceInput.ReleaseDeviceCapture(thumbBorder);
		}

		#endregion

		#region 鼠标&触控

		/// <summary>
		/// Deltas are reported relative to RootCanvas, the same space as RootGrid's Canvas.Left and
		/// Canvas.Top, and only translation and scale are recognised.
		/// </summary>
		private void MagnifierRectangle_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
		{
			e.ManipulationContainer = RootCanvas;
			e.Mode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.Scale;

			LayoutUpdated += Magnifier_LayoutUpdated;
		}

		private void MagnifierRectangle_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
		{
			// Only the X scale is used, so a pinch changes the factor uniformly.
			Enlarge(e.DeltaManipulation.Scale.X, e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
		}

		private void MagnifierRectangle_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			LayoutUpdated -= Magnifier_LayoutUpdated;
		}

		/// <summary>
		/// Each notch multiplies the factor by 1.05 or 0.95 with no translation. From 2.0, eight
		/// notches up reach about 2.95, and the ninth (about 3.10) is refused.
		/// </summary>
		private void MagnifierRectangle_OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var scaleFactor = 1.05;
			if (e.Delta < 0)
				scaleFactor = 0.95;

			Enlarge(scaleFactor, 0, 0);
		}

		/// <summary>
		/// A product outside 1 to 3 is refused outright: the factor is left unchanged rather than
		/// clamped, and nothing moves. The grid moves only for deltas whose scale is 1 within 1e-7,
		/// so a delta that both scales and translates changes only the zoom.
		/// </summary>
		private void Enlarge(double scaleX, double translationX, double translationY)
		{
			var enlargementFactor = _enlargementFactor * scaleX;
			if (enlargementFactor < _minEnlargementFactor || enlargementFactor > _maxEnlargementFactor)
				return;

			_enlargementFactor = enlargementFactor;

			UpdateMagnifierImageViewBox();

			if (Math.Abs(scaleX - 1) > 0.0000001)
				return;

			var left = Canvas.GetLeft(RootGrid) + translationX;
			var top = Canvas.GetTop(RootGrid) + translationY;

			AdjustMagnifierPosition(ref left, ref top);

			Canvas.SetLeft(RootGrid, left);
			Canvas.SetTop(RootGrid, top);
		}

		#endregion
		#endregion

		/// <summary>
		/// Runs after each layout pass while a gesture is active, because a new Width or Height
		/// reaches ActualWidth and ActualHeight only through layout.
		/// </summary>
		private void Magnifier_LayoutUpdated(object sender, EventArgs e)
		{
			UpdateMagnifierImageViewBox();
		}

		/// <summary>
		/// 切换亮度
		/// </summary>
		private void SwitchLight()
		{
			if (ChangeBackgroundImageCheckBox.IsChecked == true)
				BeginHiddenBackgroundImageStoryboard();
			else
				BeginShowBackgroundImageStoryboard();
		}

		/// <summary>
		/// 启动亮度切换动画
		/// </summary>
		private void BeginHiddenBackgroundImageStoryboard()
		{
			// Checking the toggle here keeps it in step when dimming starts from the command line
			// rather than from a click.
			ChangeBackgroundImageCheckBox.IsChecked = true;
			(Resources["HiddenBackgroundImageStoryboard"] as Storyboard)?.Begin();
		}

		/// <summary>
		/// 启动亮度切换动画
		/// </summary>
		private void BeginShowBackgroundImageStoryboard()
		{
			(Resources["ShowBackgroundImageStoryboard"] as Storyboard)?.Begin();
		}

		/// <summary>
		/// 更新放大区域位置
		/// </summary>
		/// <param name="newPosition">新的放大区域位置</param>
		private void UpdateMagnifierPosition(Point newPosition)
		{
			double left = newPosition.X;
			double top = newPosition.Y;

			AdjustMagnifierPosition(ref left, ref top);

			Canvas.SetLeft(RootGrid, left);
			Canvas.SetTop(RootGrid, top);

			UpdateMagnifierImageViewBox();
		}

		/// <summary>
		/// 更新放大区域中背景图像
		/// </summary>
		private void UpdateMagnifierImageViewBox()
		{
			// Picks a region centred on the rectangle and 1/_enlargementFactor of its size,
			// measured from canvas positions. With the grid at 760, a border of 10, a 400-wide
			// rectangle and a factor of 2, x goes from 770 to 870 and the right edge is 1070, so
			// 200 units of image fill 400.
			var magnifierX = Canvas.GetLeft(RootGrid) + InnerMagnifierBorder.BorderThickness.Left;
			var magnifierY = Canvas.GetTop(RootGrid) + InnerMagnifierBorder.BorderThickness.Top;

			var widthOffset = MagnifierRectangle.ActualWidth - MagnifierRectangle.ActualWidth / _enlargementFactor;
			var heightOffset = MagnifierRectangle.ActualHeight - MagnifierRectangle.ActualHeight / _enlargementFactor;

			magnifierX += widthOffset / 2;
			magnifierY += heightOffset / 2;

			var magnifierRight = magnifierX + MagnifierRectangle.ActualWidth / _enlargementFactor;
			var magnifierBottom = magnifierY + MagnifierRectangle.ActualHeight / _enlargementFactor;

			MagnifierImage.Viewbox = new Rect(new Point(magnifierX, magnifierY),
				new Point(magnifierRight, magnifierBottom));
		}

		/// <summary>
		/// 矫正放大区域位置
		/// </summary>
		private void AdjustMagnifierPosition(ref double left, ref double top)
		{
			// MagnifierBorder sits Margin.Left (10) inside RootGrid, so a grid left of -width/2 -
			// 10 puts the border's centre on the left window edge, and the upper limit puts it on
			// the right edge. Margin.Left also serves as the top offset.
			var border = MagnifierBorder.Margin.Left;

			if (left < -MagnifierBorder.ActualWidth / 2 - border)
				left = -MagnifierBorder.ActualWidth / 2 - border;

			if (top < -MagnifierBorder.ActualHeight / 2 - border)
				top = -MagnifierBorder.ActualHeight / 2 - border;

			if (left > ActualWidth - MagnifierBorder.ActualWidth / 2 - border)
				left = ActualWidth - MagnifierBorder.ActualWidth / 2 - border;

			if (top > ActualHeight - MagnifierBorder.ActualHeight / 2 - border)
				top = ActualHeight - MagnifierBorder.ActualHeight / 2 - border;

			AdjustButtonHorizontalPosition(left);
			AdjustButtonVerticalPosition(top);
		}

		/// <summary>
		/// 根据当前放大器Y坐标，调整功能菜单按钮的垂直位置
		/// </summary>
		/// <param name="top">放大器Y坐标</param>
		private void AdjustButtonVerticalPosition(double top)
		{
			// By default the bar hangs below the grid through a negative bottom margin. Once top
			// passes ActualHeight - border height - 20, the grid's bottom is past the window, so
			// the bar moves to the top with the same negative margin; for a 1080 window and a 450
			// border this happens above 610. The show animation runs only when the alignment
			// changes.
			double marginTop = 0;
			double marginBottom = _buttonBorderVerticalAlignmentMargin;
			var buttonMode = VerticalAlignment.Bottom;
			bool needBeginStoryboard = false;

			var border = MagnifierBorder.Margin.Left;

			if (top < 0)
			{
				buttonMode = VerticalAlignment.Bottom;
				marginBottom = _buttonBorderVerticalAlignmentMargin;
			}

			if (top > ActualHeight - MagnifierBorder.ActualHeight - border * 2)
			{ 
				buttonMode = VerticalAlignment.Top;
				marginTop = _buttonBorderVerticalAlignmentMargin;
			}

			if (ButtonBorder.VerticalAlignment != buttonMode)
			{
				needBeginStoryboard = true;
			}

			// Only the top and bottom margins are rewritten here; the left and right margins set
			// by AdjustButtonHorizontalPosition are kept.
			ButtonBorder.Margin = new Thickness(ButtonBorder.Margin.Left, marginTop, ButtonBorder.Margin.Right, marginBottom);
			ButtonBorder.VerticalAlignment = buttonMode;

			if (needBeginStoryboard)
				(Resources["ShowButtonStoryboard"] as Storyboard)?.Begin();
		}

		/// <summary>
		/// buttonBorderOffset is the gap between the grid's edge and the bar's scaled edge, and a
		/// negative side margin of 2d moves the centred bar by d. With an offset of 100, a left of
		/// -150 and an edge margin of 14, the bar would start at -50; marginRight becomes -128,
		/// which moves it 64 to start at 14.
		/// </summary>
		private void AdjustButtonHorizontalPosition(double left)
		{
			double marginLeft = 0;
			double marginRight = 0;

			var buttonBorderOffset = (RootGrid.ActualWidth - ButtonBorder.ActualWidth * FunctionBarContentScaleTransform.ScaleX) / 2;

			if (left < -buttonBorderOffset + _buttonBorderHorizontalAlignmentMargin)
			{
				marginRight = (buttonBorderOffset + left - _buttonBorderHorizontalAlignmentMargin) * 2;
			}
			else if (left > ActualWidth - (RootGrid.ActualWidth - buttonBorderOffset) - _buttonBorderHorizontalAlignmentMargin)
			{
				marginLeft = -(left + RootGrid.ActualWidth - ActualWidth -
				               (buttonBorderOffset - _buttonBorderHorizontalAlignmentMargin)) * 2;
			}

			ButtonBorder.Margin = new Thickness(marginLeft, ButtonBorder.Margin.Top, marginRight, ButtonBorder.Margin.Bottom);
		}

		/// <summary>
		/// Above 1600 the side is 900, above 900 up to 1600 it is 450, and above Xga.Height up to
		/// 900 it is 300; anything else keeps 450. A window 1080 high gets 450.
		/// </summary>
		private void AdjustMagnifierBorder()
		{
			double sideLength = 450;

			if (Height > 1600)
			{
				sideLength = 900;
			}

			if (Height > 900 && Height <= 1600)
			{
				sideLength = 450;
			}

			if (Height > AdaptiveValues.Xga.Height && Height <= 900)
			{
				sideLength = 300;
			}

			MagnifierBorder.Width = sideLength;
			MagnifierBorder.Height = sideLength;

			// These limits bound thumb resizing to the window size.
			MagnifierBorder.MaxWidth = Width;
			MagnifierBorder.MaxHeight = Height;
		}
	}


	public static class AdaptiveValues
	{
		public static readonly Size Xga = new Size(0, 0);
		public static readonly Size Fhd = new Size(1500, 840);
		public static readonly Size Uhd = new Size(3000, 1680);
	}

	public static class ScreenExtension
	{
		/// <summary>
		/// Converts the screen rectangle from device pixels to this window's device-independent
		/// units unless isScreenCoordinates is set.
		/// </summary>
		public static Rect GetCurrentScreenRect(this Window window, bool isScreenCoordinates = false, bool onlyWorkingArea = false)
		{
			var screen = window.GetCurrentScreen();
			var rectangle = onlyWorkingArea ? screen.WorkingArea : screen.Bounds;
			var screenRect = new Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

			return isScreenCoordinates ? screenRect : window.GetWpfRectFromScreenRect(screenRect);
		}

		/// <summary>
		/// EnsureHandle creates the window handle if needed, so this works before the window is
		/// shown.
		/// </summary>
		private static System.Windows.Forms.Screen GetCurrentScreen(this Window window)
		{
			return System.Windows.Forms.Screen.FromHandle(
				new System.Windows.Interop.WindowInteropHelper(window).EnsureHandle());
		}

		/// <summary>
		/// Adding the window's screen position and then calling PointFromScreen cancels the
		/// position and leaves only DPI scaling; at 150%, a width of 3840 pixels becomes 2560.
		/// </summary>
		private static Rect GetWpfRectFromScreenRect(this Window window, Rect rect)
		{
			var windowPosition = window.PointToScreen(new Point(0, 0));
			rect.Offset(windowPosition.X, windowPosition.Y);

			var windowTopLeft = window.PointFromScreen(rect.TopLeft);
			var windowBottomRight = window.PointFromScreen(rect.BottomRight);

			return new Rect(windowTopLeft, windowBottomRight);
		}
	}
}
