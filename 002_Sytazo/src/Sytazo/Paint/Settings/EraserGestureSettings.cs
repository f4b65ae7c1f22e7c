/*
 * Decides when a touch counts as an eraser gesture and how large the eraser then becomes.
 * EraserGestureSettings tests the touch size with a caller-supplied or default rule and converts
 * it to a scale ratio. It chooses the formula by whether the size came from CV Touch data or WPF
 * touch points, and adjusts for the primary monitor's pixel width. EraserSettings supplies the
 * base eraser size, scaled by system DPI, screen width and the board's content scale, and builds
 * the view that draws it. Static members such as DefaultMaxEraserSize, GlobalEraserSizeRatio,
 * MinEraserSize and DefaultEraserSize are shared by every instance.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks;
using Sytazo.Paint.Inks.Resources;
using Sytazo.Windows;
using Sytazo.Windows.Input;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DpiSystem = Sytazo.Windows.Dpi.System;

namespace Sytazo.Paint.Settings
{
    public class EraserGestureSettings : BoardFilterSettings, IUpdateBoardSettings
    {
        private Size? _maxEraserSize;

        private Func<DeviceInputEventArgs, Mode, Size?> _getEraserSizeAlgorithm;

        public static Size? DefaultMaxEraserSize { get; set; }

        /// <summary>全局的橡皮擦倍数</summary>
        public static double? GlobalEraserSizeRatio { get; set; }

        /// <summary>
        /// 擦除的最大大小，默认为<see cref="DefaultMaxEraserSize"/>
        /// </summary>
        public Size? MaxEraserSize
        {
            // A null instance value falls back to the shared DefaultMaxEraserSize, so assigning
            // null restores the default. The equality test compares with the stored instance
            // value, not the effective one.
            get => _maxEraserSize ?? DefaultMaxEraserSize;
            set
            {
                if (Equals(value, _maxEraserSize)) return;
                _maxEraserSize = value;
                OnPropertyChanged(nameof(MaxEraserSize));
            }
        }

        /// <summary>用于判断是否可选择进入擦除状态</summary>
        public Predicate<Mode> OnCanErase { get; set; }

        /// <summary>
        /// 获得是否是擦除手势的过滤函数
        /// </summary>
        /// <remarks>用户可以自定义过滤条件; 返回 true(为擦除手势) 或 false(不是擦除手势) </remarks>
        public Func<Size, EraserGestureTouchInfoSource, bool> OnIsEraserGesture { get; set; }

        /// <summary>
        /// 获得是否是擦除手势的过滤函数，该方式<see cref="OnIsEraserGesture"/>的处理方式会更优先执行
        /// </summary>
        public Func<DeviceInputEventArgs, Slide, bool> OnIsEraserGestureByInputArgs { get; set; }

        /// <summary>是否可以使用 CVTouch</summary>
        public bool CanUseCVTouch { get; set; }

        private EraserGestureTouchInfoSource _eraserGestureTouchInfoSource = EraserGestureTouchInfoSource.TouchSdkFirst;

        /// <summary>
        /// 是否当前是否使用 CV Touch 数据进行相关获取
        /// </summary>
        public EraserGestureTouchInfoSource EraserGestureTouchInfoSource
        {
            // Reading the property can rewrite the stored choice. Once TouchSdkFirst is downgraded
            // because CanUseCVTouch is false, it stays WpfTouchPointFirst even if CanUseCVTouch
            // later becomes true, until the property is set again.
            get
            {
                // 如果当前是使用 CV Touch 数据，但是选择配置不能使用 CV Touch
                // 那么替换为使用 WPF 数据使用
                if (_eraserGestureTouchInfoSource == EraserGestureTouchInfoSource.TouchSdkFirst &&
                    CanUseCVTouch == false)
                {
                    _eraserGestureTouchInfoSource = EraserGestureTouchInfoSource.WpfTouchPointFirst;
                }
                return _eraserGestureTouchInfoSource;
            }
            set => _eraserGestureTouchInfoSource = value;
        }

        /// <summary>
        /// 规定触摸面积至擦除器大小的转换算法
        /// 两个参数，触摸面积，以及使用的数据是否是 CVTouch 原始数据
        /// 如果 CVTouch 原始数据缩放和 WPF 缩放不一致，尽量让第二参数返回值一致
        /// </summary>
        /// <remarks>默认为 <see cref="DefaultTouchAreaToEraserSizeConversionAlgorithm"/></remarks>
        public Func<Size, EraserGestureTouchInfoSource, double> TouchAreaToEraserSizeConversionAlgorithm { get; set; }

        public Func<DeviceInputEventArgs, Mode, Size?> GetEraserSizeAlgorithm
        {
            // Assigning null restores DefaultGetEraserSizeAlgorithm.
            get => _getEraserSizeAlgorithm ?? DefaultGetEraserSizeAlgorithm;
            set => _getEraserSizeAlgorithm = value;
        }

        /// <summary>最小擦除器大小</summary>
        public static Size MinEraserSize { get; set; } = EraserSettings.DefaultEraserSize;

        /// <summary>擦除器生成前一个流畅动作的持续时间</summary>
        /// <remarks>不应该大于超时时长, 因为会影响判断手势失败. 为 null 则表示没有使用该功能</remarks>
        public TimeSpan? CloseDurationFromInputStarting { get; set; } = TimeSpan.FromMilliseconds(700);

        /// <summary>设置擦除器渲染时，是否以手指高度作为高度，以宽高比 2 / 3 作为宽度，然后再缩放位置</summary>
        /// <remarks>值得注意的是，当使用 CV Touch 数据时，该特性无效</remarks>
        public bool AdjustEraserSizeByTouchArea { get; set; } = true;

        /// <summary>规定擦除器大小调整的动画时长</summary>
        /// <remarks>为 null 时，即表示无动画</remarks>
        public double? EraserSizeAdjustingDurationInMilliseconds { get; set; } = 100;

        /// <summary>创建擦除器的 ViewModel</summary>
        /// <remarks>为 null 时，即表示沿用原先的构建方式</remarks>
        public Func<EraserMode> OnCreateEraserMode { get; set; }

        public EraserGestureSettings()
        {
            // The default is set in the constructor because a property initializer cannot refer to
            // an instance method. GetEraserSizeRatio still falls back to it if the property is
            // later set to null.
            TouchAreaToEraserSizeConversionAlgorithm = DefaultTouchAreaToEraserSizeConversionAlgorithm;
        }

        /// <summary>
        /// Needs a non-null mode, since it reads mode.CurrentSlide.
        /// </summary>
        internal static Size? DefaultGetEraserSizeAlgorithm(DeviceInputEventArgs args, Mode mode)
            => EraserGestureHelper.GetEraserSize(args, mode.CurrentSlide);

        /// <summary>回调函数返回 true 表示这是一次擦除手势, 提供的参数保证大小大于 0, 这个参数是手指大小或是 CVTouch 的数据, 再除以 Board.ContentScaleX/Y</summary>
        /// <remarks>不一定是手指的大小, 也可能是笔的边界点, 所以还是叫 Size 吧; 这个大小用作擦除器大小</remarks>
        internal bool IsEraserGesture(Size size, EraserGestureTouchInfoSource areaInfoSource) =>
            OnIsEraserGesture?.Invoke(size, areaInfoSource) ?? DefaultIsEraserGesture(size, areaInfoSource);

        /// <summary>用户可以指定使用什么样的倍数来缩放擦除器大小</summary>
        internal double GetEraserSizeRatio(Size size, EraserGestureTouchInfoSource areaInfoSource) =>
            TouchAreaToEraserSizeConversionAlgorithm?.Invoke(size, areaInfoSource) ??
            DefaultTouchAreaToEraserSizeConversionAlgorithm(size, areaInfoSource);

        /// <summary>
        /// Touch SDK sizes must strictly exceed 300 by 200, so 320 by 210 passes and 300 by 250
        /// fails. Other sources must lie strictly between MinEraserSize and 3000 on each side; with
        /// the default minimum of 48 by 72, 50 by 80 passes and 50 by 70 fails.
        /// </summary>
        private bool DefaultIsEraserGesture(Size touchArea, EraserGestureTouchInfoSource areaInfoSource)
        {
            if (areaInfoSource == EraserGestureTouchInfoSource.TouchSdkFirst)
            {
                // 取 300x200 做大笔画/擦除过滤, 确保这个区域内不会误触
                return touchArea.Width > 300 && touchArea.Height > 200;
            }

            return touchArea.Width > MinEraserSize.Width
                   && touchArea.Height > MinEraserSize.Height
                   && touchArea.Width < 3000
                   && touchArea.Height < 3000;
        }

        /// <summary>
        /// GlobalEraserSizeRatio, when set, overrides every source and screen adjustment below.
        /// </summary>
        private double DefaultTouchAreaToEraserSizeConversionAlgorithm(Size touchArea, EraserGestureTouchInfoSource areaInfoSource)
        {
            if (GlobalEraserSizeRatio != null)
            {
                return GlobalEraserSizeRatio.Value;
            }

            if (areaInfoSource == EraserGestureTouchInfoSource.WpfTouchPointFirst)
            {
                // The larger of the width and height ratios against MinEraserSize wins, with the
                // height ratio further divided by 1.78. For a 96 by 144 touch and a 48 by 72
                // minimum, that is max(2, about 1.12) = 2. On a primary monitor narrower than 2000
                // pixels it becomes 2.4, and any result under 1.5 is raised to 1.5.
                var eraserSizeRatio = Math.Max(touchArea.Width / MinEraserSize.Width,
                    touchArea.Height / MinEraserSize.Height / 1.78);

                var primaryDevice = Monitor.PrimaryDevice;
                if (primaryDevice.PixelBounds.Width < 2000)
                {
                    eraserSizeRatio *= 1.2;
                }

                return eraserSizeRatio < 1.5 ? 1.5 : eraserSizeRatio;
            }

            // CVTouch 未使用投影修正情况下, 按照长度用不同系数
            var diagonal = new Vector(touchArea.Width, touchArea.Height).Length;
            double eraserSizeOfCvTouchRatio;
            // Any source other than WpfTouchPointFirst lands here and picks a fixed ratio from the
            // touch diagonal: 1.5 under 300, 2.2 under 720, 2.85 under 1000, otherwise 3.5. A 300
            // by 400 touch has a diagonal of 500, so it gets 2.2, which drops to 1.76 on a primary
            // monitor wider than 3000 pixels.
            if (diagonal < 300)
            {
                eraserSizeOfCvTouchRatio = 1.5;
            }
            else if (diagonal < 720)
            {
                eraserSizeOfCvTouchRatio = 2.2;
            }
            else if (diagonal < 1000)
            {
                eraserSizeOfCvTouchRatio = 2.85;
            }
            else
            {
                eraserSizeOfCvTouchRatio = 3.5;
            }

            var primaryMonitor = Monitor.PrimaryDevice;
            if (primaryMonitor.PixelBounds.Width > 3000)
            {
                eraserSizeOfCvTouchRatio *= 0.8;
            }

            return eraserSizeOfCvTouchRatio;
        }

        public void UpdateBoardSettings(BoardSettings boardSettings)
        {
        }
    }

    public class EraserSettings : BoardFilterSettings
    {
        public EraserSettings()
        {
            // The default view factory is set in the constructor because a property initializer
            // cannot refer to an instance method.
            CreateEraserVisual = DefaultCreateEraserVisual;
        }

        /// <summary>创建擦除操作的可视元素。委托未赋值时，Paint 会创建默认操作视图</summary>
        public Func<Size, FrameworkElement> CreateEraserVisual { get; set; }

        /// <summary>获得橡皮擦大小法在此之前应考虑黑板在现实世界中的大小、与物理橡皮在现实中的大小进行校正，使其实际大小差距不大</summary>
        internal Size GetEraserSize()
        {
            // 此处属于 1K 缩放至 1.2K（本地设置尺寸）的缩小倍数
            var screenContentScale = Monitor.PrimaryDevice.PixelBounds.Width / 1920D / 1.2;
            var eraserSizeOfDpi = GetEraserSizeOfDpi();

            // On a 3840-pixel-wide primary monitor the scale is 3840 / 1920 / 1.2, about 1.667.
            // With DPI factors of 1.5 the 48 by 72 default becomes 32 by 48, giving about 53.3 by
            // 80 before division by Board.ContentScaleX and Board.ContentScaleY.
            return new Size(eraserSizeOfDpi.Width * screenContentScale / Board.ContentScaleX,
                eraserSizeOfDpi.Height * screenContentScale / Board.ContentScaleY);
        }

        /// <summary>默认创建橡皮擦操作可视元素的算法</summary>
        private FrameworkElement DefaultCreateEraserVisual(Size touchArea)
        {
            // A new view is built on each call, sized to the given area and starting with its own
            // identity TranslateTransform.
            return new EraserView
            {
                Width = touchArea.Width,
                Height = touchArea.Height,
                RenderTransform = new TranslateTransform(),
                // 不拦截鼠标操作，不然使用快捷键擦除时，由于工具矩形的限制，没有选中内容
                IsHitTestVisible = false,
                Cursor = Cursors.None
            };
        }

        private Size GetEraserSizeOfDpi()
        {
            // A zero DPI factor would cause division by zero, so the unscaled default is returned
            // instead.
            if (DpiSystem.FactorX.Equals(0) || DpiSystem.FactorY.Equals(0))
                return DefaultEraserSize;

            return new Size(DefaultEraserSize.Width / DpiSystem.FactorX, DefaultEraserSize.Height / DpiSystem.FactorY);
        }

        /// <remarks>此大小针对 1K 分辨率设备、物理鼠标为参考基准</remarks>
        public static Size DefaultEraserSize { get; set; } = new Size(48, 72);
    }
}
