/*
 * The drawing surface. A board owns its slides (showing the current one), its settings (one object
 * per type), its undo history and its filters, and routes pointer input: mouse (id -1, ignoring
 * mouse events promoted from a stylus), pen and touch (their stylus device id) go down, move and
 * up, in slide coordinates and with the device captured, first to the filters by priority and
 * then to the active mode. An active-mode filter can put its own mode in front of Mode for a while
 * without changing what Mode returns. Mode switches are safe from inside a mode's handlers. The
 * content scale and offset are inherited attached properties applied to the current slide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 画板。
    /// </summary>
    public class Board : Control, IStylusPlugInSource
    {
        private const int MouseId = -1;

        /// <summary>
        /// 内容的水平缩放。
        /// </summary>
        public static readonly DependencyProperty ContentScaleXProperty = DependencyProperty.RegisterAttached(
            "ContentScaleX", typeof(double), typeof(Board),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits, OnContentTransformChanged));

        /// <summary>
        /// 内容的垂直缩放。
        /// </summary>
        public static readonly DependencyProperty ContentScaleYProperty = DependencyProperty.RegisterAttached(
            "ContentScaleY", typeof(double), typeof(Board),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits, OnContentTransformChanged));

        /// <summary>
        /// 内容的偏移。
        /// </summary>
        public static readonly DependencyProperty ContentOffsetProperty = DependencyProperty.RegisterAttached(
            "ContentOffset", typeof(Point), typeof(Board),
            new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.Inherits, OnContentTransformChanged));

        /// <summary>获取内容的水平缩放。</summary>
        public static double GetContentScaleX(DependencyObject element) => (double)element.GetValue(ContentScaleXProperty);

        /// <summary>获取内容的垂直缩放。</summary>
        public static double GetContentScaleY(DependencyObject element) => (double)element.GetValue(ContentScaleYProperty);

        /// <summary>获取内容的偏移。</summary>
        public static Point GetContentOffset(DependencyObject element) => (Point)element.GetValue(ContentOffsetProperty);

        /// <summary>
        /// 获取画板的输入源，它的触笔插件收到画板的触笔输入。
        /// </summary>
        public static object GetRenderSource(Board board) => board;

        /// <summary>
        /// 获取幻灯片所在画板的撤销重做栈，不在画板上时为 null。
        /// </summary>
        public static UndoRedoProvider GetUndoRedoProvider(Slide slide) => (slide?.Parent as Board)?.UndoRedoProvider;

        static Board()
        {
            BackgroundProperty.OverrideMetadata(typeof(Board),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        /// <summary>
        /// Slide order here is the index that GoTo uses, and LogicalChildren enumerates this list,
        /// so every slide stays a logical child even when it is not shown.
        /// </summary>
        private readonly List<Slide> _slides = new List<Slide>();
        /// <summary>
        /// Keyed by the concrete settings type, so each type has at most one instance, which
        /// GetSettings creates on first request.
        /// </summary>
        private readonly Dictionary<Type, BoardSettings> _settings = new Dictionary<Type, BoardSettings>();
        /// <summary>
        /// AddFilter keeps this list sorted by descending Priority. The input loops iterate over a
        /// copy, so a filter can add filters while handling input.
        /// </summary>
        private readonly List<Filter> _filters = new List<Filter>();
        /// <summary>
        /// Works as a stack: the last entry's mode is EffectiveMode. DeactivateFilter may remove an
        /// entry from the middle, and that leaves the effective mode unchanged.
        /// </summary>
        private readonly List<ActiveModeFilter> _activeFilters = new List<ActiveModeFilter>();
        /// <summary>
        /// Holds the ids of devices currently down. An empty set marks the start of a new gesture
        /// in DeviceDown and the end of one in DeviceUp.
        /// </summary>
        private readonly HashSet<int> _pressedDevices = new HashSet<int>();
        private Slide _currentSlide;
        private Mode _mode;

        /// <summary>
        /// 创建有一页幻灯片的画板，并运行已注册的画板初始化器。
        /// </summary>
        public Board()
        {
            // Showing a slide here makes _currentSlide non-null before the initializers run, so
            // UpdateSlideTransform and the input conversions can read it without a null check.
            Insert(new List<Slide> { new Slide() });
            GoTo(0);
            PaintInitializationManager.InitializeBoard(this);
        }

        /// <summary>
        /// 所有幻灯片。
        /// </summary>
        public IList<Slide> Slides => _slides.AsReadOnly();

        /// <summary>
        /// 当前显示的幻灯片。
        /// </summary>
        public Slide CurrentSlide => _currentSlide;

        /// <summary>
        /// 画板的撤销重做栈。
        /// </summary>
        public UndoRedoProvider UndoRedoProvider { get; } = new UndoRedoProvider();

        /// <summary>
        /// 内容的水平缩放。
        /// </summary>
        public double ContentScaleX
        {
            get => GetContentScaleX(this);
            set => SetValue(ContentScaleXProperty, value);
        }

        /// <summary>
        /// 内容的垂直缩放。
        /// </summary>
        public double ContentScaleY
        {
            get => GetContentScaleY(this);
            set => SetValue(ContentScaleYProperty, value);
        }

        /// <summary>
        /// 内容的统一缩放，取水平缩放。
        /// </summary>
        public double ContentScale => ContentScaleX;

        /// <summary>
        /// 画板的模式。筛选器临时激活的模式不会改变此值。
        /// </summary>
        public Mode Mode
        {
            get => _mode;
            set
            {
                // Setting the same mode again returns here, so the mode is not switched off and on
                // again.
                if (_mode == value)
                {
                    return;
                }

                // The effective mode is read before _mode changes. While an active filter is in
                // front, EffectiveMode stays the same, so SwitchEffectiveMode returns early and
                // the new Mode is only switched on later, when the last filter deactivates.
                var oldMode = EffectiveMode;
                _mode = value;
                SwitchEffectiveMode(oldMode);
            }
        }

        /// <summary>
        /// 最近一次所有设备都抬起后第一次按下的时间。
        /// </summary>
        internal DateTime InputStartedTime { get; private set; }

        /// <summary>
        /// 实际收到输入的模式：最后激活的筛选器的模式，没有时为 <see cref="Mode"/>。
        /// </summary>
        private Mode EffectiveMode => _activeFilters.Count > 0
            ? _activeFilters[_activeFilters.Count - 1].ActiveModeController.ActiveMode
            : _mode;

        /// <summary>
        /// 获取画板上某种设置的唯一实例，第一次获取时创建。
        /// </summary>
        public T GetSettings<T>() where T : BoardSettings, new()
        {
            if (!_settings.TryGetValue(typeof(T), out var settings))
            {
                // Board is set before the instance is stored, so every settings object returned
                // already knows its board.
                settings = new T { Board = this };
                _settings.Add(typeof(T), settings);
            }

            // The cast always succeeds because the key is typeof(T) and the value stored under it
            // was created as a T.
            return (T)settings;
        }

        /// <summary>
        /// 把幻灯片追加到末尾。
        /// </summary>
        public void Insert(List<Slide> slides)
        {
            // Only appends and registers logical children. It does not show a slide or record undo
            // steps, and an empty list changes nothing.
            foreach (var slide in slides)
            {
                _slides.Add(slide);
                AddLogicalChild(slide);
            }
        }

        /// <summary>
        /// 转到指定索引的幻灯片；索引为 -1 时转到插入点，即最后一页。
        /// </summary>
        public void GoTo(int index) => ShowSlide(_slides[index == -1 ? _slides.Count - 1 : index]);

        /// <summary>
        /// 清空所有幻灯片和撤销记录，只留下 <paramref name="slide"/>。
        /// </summary>
        public void Clear(Slide slide)
        {
            // If slide is already the current one, ShowSlide returns early and the mode stays on.
            // The slide is still removed and re-added as a logical child.
            foreach (var oldSlide in _slides)
            {
                RemoveLogicalChild(oldSlide);
            }

            _slides.Clear();
            Insert(new List<Slide> { slide });
            ShowSlide(slide);
            // Undo history is cleared last, after the new slide is shown.
            UndoRedoProvider.Clear();
        }

        StylusPlugInCollection IStylusPlugInSource.StylusPlugIns => StylusPlugIns;

        internal void AddFilter(Filter filter)
        {
            // Inserted after every filter of the same or higher priority, so equal priorities keep
            // the order in which they were added.
            var index = _filters.FindIndex(f => f.Priority < filter.Priority);
            // Example: with priorities [5, 3, 3, 1], adding a 3 finds the 1 at index 3 and gives
            // [5, 3, 3, new 3, 1]. Adding a 0 finds nothing (-1) and is appended.
            _filters.Insert(index < 0 ? _filters.Count : index, filter);
            // Attach runs the filter's OnSwitchOn, which happens only after the filter is in the
            // list.
            filter.Attach(this);
        }

        internal void ActivateFilter(ActiveModeFilter filter)
        {
            // The new filter goes on top. If its mode differs from the one in effect, the old mode
            // is switched off and the filter's mode is switched on.
            var oldMode = EffectiveMode;
            _activeFilters.Add(filter);
            SwitchEffectiveMode(oldMode);
        }

        internal void DeactivateFilter(ActiveModeFilter filter)
        {
            var oldMode = EffectiveMode;
            // Remove takes the first matching entry. If the filter was not on top, EffectiveMode
            // is unchanged and SwitchEffectiveMode does nothing.
            _activeFilters.Remove(filter);
            SwitchEffectiveMode(oldMode);
        }

        private void SwitchEffectiveMode(Mode oldMode)
        {
            var newMode = EffectiveMode;
            if (oldMode == newMode)
            {
                return;
            }

            oldMode?.SwitchOff();
            // A handler run while the old mode switched off may already have switched again.
            if (newMode == null || newMode != EffectiveMode)
            {
                // A null effective mode leaves nothing to switch on.
                return;
            }

            // Attach must come first: SwitchOn does nothing while the mode's CurrentSlide is null,
            // and Attach sets it from the board.
            newMode.Attach(this);
            newMode.SwitchOn();
        }

        private void ShowSlide(Slide slide)
        {
            if (slide == _currentSlide)
            {
                return;
            }

            // The mode is captured before switching off, so it can be compared with EffectiveMode
            // afterwards.
            var mode = EffectiveMode;
            // Switching off detaches the mode from the old slide before the visual child is
            // swapped.
            mode?.SwitchOff();

            if (_currentSlide != null)
            {
                RemoveVisualChild(_currentSlide);
            }

            _currentSlide = slide;
            AddVisualChild(slide);
            // The content transform lives only on the shown slide, so a newly shown slide must get
            // it here.
            UpdateSlideTransform();
            // MeasureOverride measures only the current slide, so layout has to run again.
            InvalidateMeasure();

            // The mode is attached to the new slide only when it is still the effective one after
            // its switch-off handlers ran.
            if (mode != null && mode == EffectiveMode)
            {
                mode.Attach(this);
                mode.SwitchOn();
            }
        }

        /// <summary>
        /// Because the properties inherit, this callback also runs for descendants whose value
        /// changes. Only a Board acts on it.
        /// </summary>
        private static void OnContentTransformChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Board)?.UpdateSlideTransform();
        }

        private void UpdateSlideTransform()
        {
            // A slide point p appears on the board at p * scale + offset.
            var offset = GetContentOffset(this);
            // Example: scales 2 and 2 with offset (10, 5) put slide point (3, 4) at (16, 13) on
            // the board.
            _currentSlide.RenderTransform = new MatrixTransform(ContentScaleX, 0, 0, ContentScaleY, offset.X, offset.Y);
        }

        #region Input

        /// <inheritdoc />
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Mouse events promoted from a stylus carry a StylusDevice and are left to the stylus
            // handlers. A second down while the mouse already counts as pressed is ignored.
            if (e.StylusDevice != null || _pressedDevices.Contains(MouseId))
            {
                return;
            }

            // Capture keeps moves and the up arriving after the pointer leaves the board.
            CaptureMouse();
            DeviceDown(FromMouse(e));
        }

        /// <inheritdoc />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.StylusDevice == null && _pressedDevices.Contains(MouseId))
            {
                DeviceMove(FromMouse(e));
            }
        }

        /// <inheritdoc />
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Remove returns true only if the mouse was pressed. It runs before
            // ReleaseMouseCapture, which raises LostMouseCapture, so OnLostMouseCapture finds the
            // id gone and does not end the stroke a second time.
            if (e.StylusDevice == null && _pressedDevices.Remove(MouseId))
            {
                ReleaseMouseCapture();
                DeviceUp(FromMouse(e));
            }
        }

        /// <inheritdoc />
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Capture taken away mid-stroke (by another window, say) ends the stroke where it is.
            if (_pressedDevices.Remove(MouseId))
            {
                // The stroke ends at the pointer position reported with the capture loss.
                DeviceUp(FromMouse(e));
            }
        }

        /// <inheritdoc />
        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            base.OnStylusDown(e);
            var id = e.StylusDevice.Id;
            // A repeated down for an id that is already pressed is ignored, so each device has at
            // most one stroke open.
            if (_pressedDevices.Contains(id))
            {
                return;
            }

            // Capturing the stylus device keeps its moves and up coming to the board outside its
            // bounds.
            e.StylusDevice.Capture(this);
            DeviceDown(FromStylus(e));
        }

        /// <inheritdoc />
        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);
            if (_pressedDevices.Contains(e.StylusDevice.Id))
            {
                DeviceMove(FromStylus(e));
            }
        }

        /// <inheritdoc />
        protected override void OnStylusUp(StylusEventArgs e)
        {
            base.OnStylusUp(e);
            // Removing the id before Capture(null) means the LostStylusCapture that may follow
            // finds nothing to end.
            if (_pressedDevices.Remove(e.StylusDevice.Id))
            {
                e.StylusDevice.Capture(null);
                DeviceUp(FromStylus(e));
            }
        }

        /// <inheritdoc />
        protected override void OnLostStylusCapture(StylusEventArgs e)
        {
            base.OnLostStylusCapture(e);
            if (_pressedDevices.Remove(e.StylusDevice.Id))
            {
                DeviceUp(FromStylus(e));
            }
        }

        private void DeviceDown(ModeInputEventArgs e)
        {
            // InputStartedTime is set only for the first device of a gesture. For example, if
            // EnablingDurationFromInputStarting is 200 ms, a second finger landing 300 ms later
            // fails ActiveModeFilter.CanBeActivated.
            if (_pressedDevices.Count == 0)
            {
                InputStartedTime = DateTime.Now;
            }

            // The time and id are recorded before the filters run, so a filter's activation check
            // measures from this gesture.
            _pressedDevices.Add(e.Id);
            foreach (var filter in _filters.ToList())
            {
                filter.RaiseDeviceDown(e);
            }

            // EffectiveMode is read after the filters run, so a filter that activated its mode
            // during this down has the same down delivered to that mode.
            EffectiveMode?.RaiseDeviceDown(e);
        }

        private void DeviceMove(ModeInputEventArgs e)
        {
            foreach (var filter in _filters.ToList())
            {
                filter.RaiseDeviceMove(e);
            }

            EffectiveMode?.RaiseDeviceMove(e);
        }

        private void DeviceUp(ModeInputEventArgs e)
        {
            // Only the mode receives the up, not the filters. The callers have already removed the
            // id, so a count of zero means this was the last device.
            EffectiveMode?.RaiseDeviceUp(e);
            // Example: pen and finger down gives a count of 2. Lifting the finger leaves 1, so
            // nothing happens. Lifting the pen leaves 0, so every filter is told the gesture is
            // complete.
            if (_pressedDevices.Count == 0)
            {
                foreach (var filter in _filters.ToList())
                {
                    filter.RaiseWholeProgressCompleted();
                }
            }
        }

        private ModeInputEventArgs FromMouse(MouseEventArgs e)
        {
            // GetPosition relative to the slide undoes the slide's render transform, so the
            // position is in slide coordinates.
            var position = e.GetPosition(_currentSlide);
            // The mouse has no stylus points, so a single point at the pointer, with fixed
            // pressure, gives modes the same shape of data as pen input.
            var points = new StylusPointCollection { new StylusPoint(position.X, position.Y, 0.5f) };
            return new ModeInputEventArgs(MouseId, DeviceType.Mouse, position, points, e, FindElement(e.OriginalSource));
        }

        private ModeInputEventArgs FromStylus(StylusEventArgs e)
        {
            // A device with no tablet, or a tablet that is not touch, counts as a pen.
            var type = e.StylusDevice.TabletDevice?.Type == TabletDeviceType.Touch ? DeviceType.Touch : DeviceType.Pen;
            var points = e.GetStylusPoints(_currentSlide);
            var position = e.GetPosition(_currentSlide);
            // When no points come with the event, one point at the event position stands in, so
            // modes always get at least one point.
            if (points.Count == 0)
            {
                points = new StylusPointCollection { new StylusPoint(position.X, position.Y) };
            }

            return new ModeInputEventArgs(e.StylusDevice.Id, type, position, points, e, FindElement(e.OriginalSource));
        }

        private static Element FindElement(object source)
        {
            // Walks up from the hit visual and returns the innermost Element. It stops at the
            // Slide, so a hit on the slide itself or outside it gives null.
            for (var visual = source as DependencyObject; visual != null; visual = VisualTreeHelper.GetParent(visual))
            {
                if (visual is Element element)
                {
                    return element;
                }

                if (visual is Slide)
                {
                    break;
                }
            }

            return null;
        }

        #endregion

        #region Visual and logical children

        /// <inheritdoc />
        protected override IEnumerator LogicalChildren => _slides.GetEnumerator();

        /// <inheritdoc />
        protected override int VisualChildrenCount => _currentSlide == null ? 0 : 1;

        /// <inheritdoc />
        protected override Visual GetVisualChild(int index) => _currentSlide;

        /// <inheritdoc />
        protected override Size MeasureOverride(Size constraint)
        {
            _currentSlide?.Measure(constraint);
            // The board asks for no size of its own and takes whatever size its parent layout
            // gives it.
            return new Size();
        }

        /// <inheritdoc />
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The slide always fills the board. Scaling and offset come from its render transform,
            // not from layout.
            _currentSlide?.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        /// <inheritdoc />
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Painting the background, even a transparent one, makes the whole board catch input.
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
        }

        #endregion
    }
}
