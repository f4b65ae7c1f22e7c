/*
 * Turns raw stylus and mouse input from the WPF stylus plug-in pipeline into ink visuals drawn
 * while the pen is still moving. OnStylusDown/Move/Up run on the pen thread and call Down/Move/Up.
 * For pen and touch devices these keep one StrokeInfo per device id in _strokeInfoList and queue
 * OnDown/OnMove/OnUp onto the dispatcher that owns the stroke's container visual. Mouse ids are
 * handled synchronously through MouseStrokeInfo instead. When a stroke ends, or capture is lost in
 * OnStylusLeave, it is handed to the IInkSynchronizer and StrokesCollected is raised. Init must
 * run before input arrives, because Render is only assigned there.
 */
using System.Diagnostics;
using System.Text;
using System.Windows;
using Sytazo.ComponentModel;
using Sytazo.Internal.Ink;
using InkTracer;

namespace Sytazo.Paint.Inks
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Input.StylusPlugIns;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Sytazo.Paint.Inks.Visual_;
    using Sytazo.Paint.Settings;
    using Diagnostics.Annotations;
    using ComponentModel;

    /// <summary>
    /// 动态墨滴渲染器
    /// </summary>
    public partial class DynamicRenderer : StylusPlugIn, DynamicRenderer.IInkStrokeTipBuilderBuilder,
        IInkDryCanvas
    {
        /// <summary>
        /// Default ink colour; the constructor also builds the initial settings from it, with a
        /// thickness of 3.
        /// </summary>
        private static readonly SolidColorBrush DefaultFillSolidColorBrush = Brushes.Black;

        public const int MouseId = -1;

        /// <summary>
        /// Used only as the initial capacity of _strokeInfoList; it does not cap how many devices
        /// can draw at once.
        /// </summary>
        private const int MaxDynamicRenderer = 50;

        /// <summary>
        /// Calls UpdateInkBoardSettingsInternal, which calls the virtual UpdateDrawingAttributes
        /// and UpdateInkColor, so overrides in a derived class run before that class's constructor
        /// body.
        /// </summary>
        public DynamicRenderer(InkCanvas inkCanvas)
        {
            this.InkCanvas = inkCanvas;
            // _inkBoardSettings has no initializer, so it is null at this point and the defaults
            // are applied on every construction.
            if (this._inkBoardSettings == null)
            {
                var inkBoardSettings = new InkBoardSettings
                {
                    InkColor = DefaultFillSolidColorBrush.Color,
                    InkThickness = 3
                };
                UpdateInkBoardSettingsInternal(inkBoardSettings);
            }
        }


        #region UserProperty

        private bool _isInitializing = false;

        public bool IsStarted { get; private set; } = false;

        private DrawingAttributes _drawingAttributes;

        private Sytazo.Paint.Settings.InkBoardSettings _inkBoardSettings;

        private IInkSynchronizer _inkSynchronizer;

        private InkRenderer _render;

        private SolidColorBrush _fillSolidColorBrush = DefaultFillSolidColorBrush;

        /// <summary>
        /// In debug builds assignment throws unless _isInitializing is set, which Init does before
        /// assigning the default InkRenderer; OnInit overrides can therefore replace it.
        /// </summary>
        protected InkRenderer Render
        {
            get { return _render; }
            set
            {
                if (!_isInitializing && DebuggingProperties.IsDebug)
                    throw new InvalidOperationException("禁止在初始化调用之前赋值，请在 OnInit 方法里面赋值。仅调试下输出，请找小明");
                _render = value;
            }
        }

        /// <summary>
        /// Raised after a finished stroke is given to the synchronizer, and from OnStylusLeave
        /// through the touch dispatcher.
        /// </summary>
        internal event EventHandler StrokesCollected;

        /// <summary>
        /// 判断排队的 Stroke 的集合。键为 设备Id，值为 Stroke
        /// </summary>
        private readonly ConcurrentDictionary<int, StrokeInfo> _strokeInfoList =
            new ConcurrentDictionary<int, StrokeInfo>(Environment.ProcessorCount, MaxDynamicRenderer);

        #endregion

        #region Start/Stop

        /// <summary>
        /// 启动监视
        /// </summary>
        public virtual void Start()
        {
            
        }

        /// <summary>
        /// 停止监视
        /// </summary>
        public virtual void Stop()
        {
            // Stopping discards every stroke still in progress and its visuals, rather than
            // completing them.
            Reset();
        }

        /// <summary>
        /// 初始化，应先初始化然后再启动动态渲染器
        /// </summary>
        public void Init()
        {
            // The flag must be set before Render is assigned, or the debug-only guard in the
            // setter throws.
            this._isInitializing = true;
            this.Render = new InkRenderer();
            OnInit();
            IsStarted = true;
        }

        private bool IsInitialized => IsStarted;

        #endregion

        /// <summary>
        /// 清除集合框的所有笔画集
        /// </summary>
        public void Reset()
        {
            // Only pen and touch strokes live in the dictionary; an open MouseStrokeInfo is left
            // as it is, although its visuals are cleared below.
            _strokeInfoList.Clear();
            // The visual trees belong to other dispatchers, so each container is cleared inside a
            // callback run by that container's dispatcher.
            this.InkCanvas.RunInTouchDispatcher(visual =>
            {
                visual.Children.Clear();
            });
            this.InkCanvas.RunInMouseDispatcher(visual =>
            {
                visual.Children.Clear();
            });
        }

        [Obsolete("此方法每次都会返回默认的 InkBoardSettings 对象，而非拷贝，实现有误，别用")]
        public InkBoardSettings CopyInkBoardSettings()
        {
            if (IsStarted)
            {
                var inkBoardSettings = new InkBoardSettings();
                inkBoardSettings.SetBoardSettingsFrom(inkBoardSettings);
                return inkBoardSettings;
            }
            else
            {
                throw new InvalidOperationException("在启动完成之前禁止修改设置，请调用 Start 方法启动");
            }
        }

        /// <summary>
        /// 更新墨迹板设置信息
        /// </summary>
        /// <param name="inkBoardSettings">笔画设置信息</param>
        public virtual void UpdateInkBoardSettings(InkBoardSettings inkBoardSettings)
        {
            UpdateInkBoardSettingsInternal(inkBoardSettings);
        }

        /// <summary>
        /// Creates the per-device stroke on the calling thread, so later Move and Up calls can find
        /// it before any queued drawing has run.
        /// </summary>
        public void Down(int stylusDeviceId, int timestamp, StylusPointCollection stylusPointCollection)
        {
            if (IsMouse(stylusDeviceId))
            {
                MouseDown(timestamp, stylusPointCollection);
                return;
            }

            // A second Down from a device that already has an open stroke is ignored, so the first
            // stroke keeps its attributes and visuals.
            if (_strokeInfoList.TryGetValue(stylusDeviceId, out var strokeInfo))
            {
                return;
            }

            // Drawing attributes and brush are captured here; changing the settings mid-stroke
            // affects only strokes that start later.
            strokeInfo = new StrokeInfo(stylusDeviceId, _drawingAttributes, _fillSolidColorBrush, timestamp,
                new InkRenderInfo(this, GetContainerVisual(stylusDeviceId)));

            _strokeInfoList[stylusDeviceId] = strokeInfo;

            var stylusPointCollectionInfo =
                new StylusPointCollectionInfo(strokeInfo, stylusPointCollection, timestamp);

            // Drawing is queued onto the container's dispatcher, so this method returns before
            // OnDown has run.
            Run(strokeInfo, () =>
            {
                OnDown(stylusPointCollectionInfo);
            });
        }

        public void Move(int stylusDeviceId, int timestamp, StylusPointCollection stylusPointCollection)
        {
            if (IsMouse(stylusDeviceId))
            {
                MouseMove(timestamp, stylusPointCollection);
                return;
            }

            if (_strokeInfoList.TryGetValue(stylusDeviceId, out var strokeInfo))
            {
                if (strokeInfo == null) return;

                // Drops packets whose timestamp falls before the stroke's last time, and every
                // packet after Up; see StrokeInfo.IsTimestampAfter.
                if (strokeInfo.IsTimestampAfter(timestamp))
                {
                    var stylusPointCollectionInfo =
                        new StylusPointCollectionInfo(strokeInfo, stylusPointCollection, timestamp);

                    Run(strokeInfo, () => { OnMove(stylusPointCollectionInfo); });

                    // LastTime is updated only for accepted packets, so a rejected packet does not
                    // move the window.
                    strokeInfo.LastTime = timestamp;
                }
            }
        }

        /// <summary>
        /// Marks the stroke finished, queues the final drawing and hands the stroke over, then
        /// removes it from the dictionary.
        /// </summary>
        public void Up(int stylusDeviceId, int timestamp, StylusPointCollection stylusPointCollection)
        {
            if (IsMouse(stylusDeviceId))
            {
                MouseUp(timestamp, stylusPointCollection);
                return;
            }

            if (_strokeInfoList.TryGetValue(stylusDeviceId, out var strokeInfo))
            {
                if (strokeInfo == null) return;

                // A repeated Up for the same stroke is ignored, so the stroke is not collected
                // twice.
                if (strokeInfo.SeenUp) return;


                strokeInfo.SeenUp = true;
                strokeInfo.LastTime = timestamp;

                var stylusPointCollectionInfo =
                    new StylusPointCollectionInfo(strokeInfo, stylusPointCollection, timestamp);

                // CollectStrokes sits in finally so the stroke still reaches the synchronizer when
                // OnUp throws.
                Run(strokeInfo, () =>
                {
                    try
                    {
                        OnUp(stylusPointCollectionInfo);
                    }
                    catch (Exception ex)
                    {
                        LogTracer.Error(ex);
                        if (Debugger.IsAttached) Debugger.Break();
                    }
                    finally
                    {
                        CollectStrokes(strokeInfo);
                    }
                });

                // The entry is removed on the calling thread, possibly before the queued OnUp
                // runs; the closure keeps its own reference to strokeInfo.
                _strokeInfoList.TryRemove(stylusDeviceId, out _);
            }
            else
            {
                if (IsMouse(stylusDeviceId))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The single open mouse stroke; null between MouseUp and the next MouseDown.
        /// </summary>
        [CanBeNull] private StrokeInfo MouseStrokeInfo { get; set; }


        /// <summary>
        /// Unlike the pen path, the mouse handlers call OnDown/OnMove/OnUp directly on the calling
        /// thread, with no dispatcher hop.
        /// </summary>
        private void MouseDown(int timestamp, StylusPointCollection stylusPointCollection)
        {
            // A new press while a mouse stroke is still open first finishes the old one with an
            // empty point set and collects it.
            if (MouseStrokeInfo != null)
            {
                OnUp(new StylusPointCollectionInfo(MouseStrokeInfo, new StylusPointCollection(), timestamp));
                CollectStrokes(MouseStrokeInfo);
            }

            stylusPointCollection = this.CleanStylusPointDescription(stylusPointCollection);
            // Id 0 is passed so GetContainerVisual takes its mouse branch, while the stroke itself
            // records MouseId (-1).
            var strokeInfo = new StrokeInfo(MouseId, _drawingAttributes, _fillSolidColorBrush, timestamp,
                new InkRenderInfo(this, GetContainerVisual(0)));
            var stylusPointCollectionInfo =
                new StylusPointCollectionInfo(strokeInfo, stylusPointCollection, timestamp);

            OnDown(stylusPointCollectionInfo);
            // Assigned only after OnDown returns, so if OnDown throws no mouse stroke is left open
            // and later moves are ignored.
            MouseStrokeInfo = strokeInfo;
        }

        private void MouseMove(int timestamp, StylusPointCollection stylusPointCollection)
        {
            var strokeInfo = MouseStrokeInfo;
            if (strokeInfo != null)
            {
                stylusPointCollection = CleanStylusPointDescription(stylusPointCollection);
                var stylusPointCollectionInfo =
                    new StylusPointCollectionInfo(strokeInfo, stylusPointCollection, timestamp);
                OnMove(stylusPointCollectionInfo);
            }
        }

        private void MouseUp(int timestamp, StylusPointCollection stylusPointCollection)
        {
            var strokeInfo = MouseStrokeInfo;
            if (strokeInfo != null)
            {
                stylusPointCollection = this.CleanStylusPointDescription(stylusPointCollection);
                var stylusPointCollectionInfo =
                    new StylusPointCollectionInfo(strokeInfo, stylusPointCollection, timestamp);
                
                OnUp(stylusPointCollectionInfo);
                
                // Cleared before collecting, so a new MouseDown cannot finish this stroke a second
                // time.
                MouseStrokeInfo = null;
                this.CollectStrokes(strokeInfo);
            }
        }

        /// <summary>
        /// Copies only X, Y and pressure into new points, dropping any extra properties of the
        /// incoming description; an empty input gives an empty collection.
        /// </summary>
        private StylusPointCollection CleanStylusPointDescription(StylusPointCollection stylusPointCollection)
        {
            var cleanStylusPointCollection = new StylusPointCollection(stylusPointCollection.Count);
            foreach (var stylusPoint in stylusPointCollection)
            {
                // 将现在的点保存为新的点集合，取消原本的 StylusPointDescription 对象，防止在外部或者里面修改的时候
                // 修改到一起去了
                var newStylusPoint = new StylusPoint(stylusPoint.X, stylusPoint.Y, stylusPoint.PressureFactor);
                cleanStylusPointCollection.Add(newStylusPoint);
            }

            return cleanStylusPointCollection;
        }

        #region IInkDryCanvas

        /// <summary>
        /// CollectStrokes reads this without a null check, so it must be assigned before the first
        /// stroke ends.
        /// </summary>
        IInkSynchronizer IInkDryCanvas.InkSynchronizer
        {
            get { return _inkSynchronizer; }
            set { _inkSynchronizer = value; }
        }

        public InkCanvas InkCanvas { get; set; }


        /// <summary>
        /// Called by InkRenderer.InitStrokeTipBuilder once per stroke, so each stroke gets its own
        /// builder instance; override it to change the pen style.
        /// </summary>
        public virtual InkStrokeTipBuilder GetInkStrokeTipBuilder()
        {
            return new HardPenInkStrokeTipBuilder();
        }

        #endregion

        /// <summary>
        /// The OnStylus* overrides check this only for device id 0, not for MouseId.
        /// </summary>
        public bool AllowsMouseInput { get; set; } = true;

        #region Some Static Methods

        /// <summary>
        /// Both -1 and 0 count as mouse, so a device reporting id 0 is routed to the mouse path.
        /// </summary>
        private static bool IsMouse(int id)
        {
            return id == MouseId || id == 0;
        }

        protected DrawingAttributes DrawingAttributes
        {
            get { return _drawingAttributes; }
            set { _drawingAttributes = value; }
        }

        protected InkBoardSettings InkBoardSettings => _inkBoardSettings;

        /// <summary>
        /// Hands the stroke to the synchronizer, then notifies listeners on the same thread.
        /// </summary>
        private void CollectStrokes(StrokeInfo strokeInfo)
        {
            this._inkSynchronizer.AddRawStroke(strokeInfo);
            this.OnStrokesCollected();
        }

        /// <summary>
        /// Copies the incoming settings into the stored object, then rebuilds the drawing
        /// attributes and brush that new strokes will capture in Down.
        /// </summary>
        private void UpdateInkBoardSettingsInternal(InkBoardSettings inkBoardSettings)
        {
            if (this._inkBoardSettings == null)
                this._inkBoardSettings = new InkBoardSettings();

            this._inkBoardSettings.UpdateBoardSettings(inkBoardSettings);
            // The stored thickness already includes the scale: InkThickness 3 with InkScale 2
            // gives 6, which UpdateDrawingAttributes uses as both Width and Height.
            this._inkBoardSettings.InkThickness = inkBoardSettings.InkThickness * inkBoardSettings.InkScale;
            this._drawingAttributes = UpdateDrawingAttributes(_inkBoardSettings);
            // The brush is built from the incoming settings object, not from the stored copy.
            this._fillSolidColorBrush = UpdateInkColor(inkBoardSettings);
        }

        protected virtual DrawingAttributes UpdateDrawingAttributes(InkBoardSettings inkBoardSettings)
        {
            return new DrawingAttributes
            {
                FitToCurve = false,
                IgnorePressure = false, // 压力感应为 true 则不启用压感
                StylusTip = StylusTip.Ellipse,
                Color = inkBoardSettings.InkColor,
                Width = inkBoardSettings.InkThickness,
                Height = inkBoardSettings.InkThickness
            };
        }


        /// <summary>
        /// Freezing lets the brush be used from the touch and mouse dispatcher threads, not only
        /// the thread that created it.
        /// </summary>
        protected virtual SolidColorBrush UpdateInkColor(InkBoardSettings inkBoardSettings)
        {
            var solidColorBrush = new SolidColorBrush(inkBoardSettings.InkColor);
            solidColorBrush.Freeze();
            return solidColorBrush;
        }

        #endregion

        /// <summary>
        /// Renders the points once as a standard WPF Stroke into a new DrawingVisual and appends it
        /// to the given container.
        /// </summary>
        private void UseStrokeToDraw(StylusPointCollectionInfo stylusPointCollectionInfo,
            ContainerVisual visual)
        {
            var stroke = new Stroke(stylusPointCollectionInfo.StylusPoints, this._drawingAttributes);
            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                stroke.Draw(drawingContext);
            }

            visual.Children.Add(drawingVisual);
        }

        #region 重写唤起事件

        /// <summary>
        /// Runs inside Init after the default Render is assigned and before IsStarted becomes true;
        /// this is where Render may be replaced.
        /// </summary>
        protected virtual void OnInit()
        {
        }

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            try
            {
                // The early return skips base.OnStylusDown as well as NotifyWhenProcessed.
                if (rawStylusInput.StylusDeviceId == 0 && !AllowsMouseInput)
                    return;
                Down(rawStylusInput.StylusDeviceId, rawStylusInput.Timestamp,
                    rawStylusInput.GetStylusPoints());
                // Passing the device id as callback data is what lets OnStylusDownProcessed find
                // and discard the stroke.
                rawStylusInput.NotifyWhenProcessed(rawStylusInput.StylusDeviceId);
                base.OnStylusDown(rawStylusInput);
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown on the pen thread; they are re-raised later on the
                // application dispatcher.
                ThrowDynamicRendererUnhandledException(nameof(OnStylusDown), ex);
            }
        }

        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            try
            {
                if (rawStylusInput.StylusDeviceId == 0 && !AllowsMouseInput)
                    return;

                Move(rawStylusInput.StylusDeviceId, rawStylusInput.Timestamp,
                    rawStylusInput.GetStylusPoints());
                base.OnStylusMove(rawStylusInput);
            }
            catch (Exception ex)
            {
                ThrowDynamicRendererUnhandledException(nameof(OnStylusMove), ex);
            }
        }

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            try
            {
                if (rawStylusInput.StylusDeviceId == 0 && !AllowsMouseInput)
                    return;

                Up(rawStylusInput.StylusDeviceId, rawStylusInput.Timestamp,
                    rawStylusInput.GetStylusPoints());
                rawStylusInput.NotifyWhenProcessed(rawStylusInput.StylusDeviceId);
                base.OnStylusUp(rawStylusInput);
            }
            catch (Exception ex)
            {
                ThrowDynamicRendererUnhandledException(nameof(OnStylusUp), ex);
            }
        }

        /// <summary>
        /// Creates the tip builder and tip visual for the stroke, then draws the first packet.
        /// </summary>
        protected virtual void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            Render.InitStrokeTipBuilder(stylusPointCollectionInfo);
        }

        protected virtual void OnMove(StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            Render.RenderPackets(stylusPointCollectionInfo);
        }

        protected virtual void OnUp(StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            Render.RenderPackets(stylusPointCollectionInfo);
        }

        #endregion

        #region 获取画布容器

        /// <summary>
        /// Mouse strokes and pen/touch strokes are drawn into separate containers, which may belong
        /// to different dispatchers.
        /// </summary>
        protected virtual ContainerVisual GetContainerVisual(int stylusDeviceId)
        {
            if (IsMouse(stylusDeviceId))
                return this.InkCanvas.InkFromMouseContainerVisual;

            //避免添加到笔画集合的异常
            var inkFromTouchContainerVisual = this.InkCanvas.InkFromTouchContainerVisual;
            if (inkFromTouchContainerVisual == null)
                // 当布局事件完成之前，允许线程在 “布局调度程序队列” 上自行等待，然后在完成该宽度调度程序队列之后使该线程自行恢复，
                // 以保证不会发生异常
                // 不在等待结束时释放：超时后排队的回调仍会调用 Set
                {
                    // Blocks the calling thread until the touch dispatcher has worked through what
                    // is queued before this callback, or 10 seconds pass; if the container is
                    // still null, InkRenderInfo throws ArgumentNullException.
                    var resetEvent = new ManualResetEventSlim();
                    this.InkCanvas.RunInTouchDispatcher(() => { resetEvent.Set(); });
                    resetEvent.Wait(TimeSpan.FromSeconds(10));
                    inkFromTouchContainerVisual = this.InkCanvas.InkFromTouchContainerVisual;
                }

            return inkFromTouchContainerVisual;
        }

        #endregion

        /// <summary>
        /// Runs on the UI thread after the Down was processed; when the element did not end up as
        /// the input target, the stroke is dropped and its drawn visuals are taken out of the
        /// container.
        /// </summary>
        protected override void OnStylusDownProcessed(object callbackData, bool targetVerified)
        {
            try
            {
                if (!targetVerified && callbackData is int stylusDeviceId)
                {
                    if (IsMouse(stylusDeviceId))
                        return;

                    this.InkCanvas.RunInTouchDispatcher(() =>
                    {
                        // TryRemove makes this a no-op when Up has already removed the stroke.
                        if (_strokeInfoList.TryRemove(stylusDeviceId, out var strokeInfo))
                        {
                            foreach (var visual in strokeInfo.InkRenderInfo.GetInkRenderDryingDrawVisual())
                            {
                                strokeInfo.InkRenderInfo.ContainerVisual.Children.Remove(visual);
                            }
                        }
                    });
                }

                base.OnStylusDownProcessed(callbackData, targetVerified);
            }
            catch (Exception ex)
            {
                ThrowDynamicRendererUnhandledException(nameof(OnStylusDownProcessed), ex);
            }
        }

        protected override void OnStylusMoveProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusMoveProcessed(callbackData, targetVerified);
        }

        protected override void OnStylusUpProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusUpProcessed(callbackData, targetVerified);
        }

        /// <summary>
        /// When the stylus leaves or capture is lost, every open pen or touch stroke is closed out
        /// instead of waiting for an Up.
        /// </summary>
        protected override void OnStylusLeave(RawStylusInput rawStylusInput, bool confirmed)
        {
            try
            {
                if (_strokeInfoList.Count > 0)
                {
                    IEnumerable<KeyValuePair<int, StrokeInfo>> strokeInfoList = null;
                    try
                    {
                        // Snapshots and then clears the dictionary; strokes added between the two
                        // calls are cleared without being handled.
                        strokeInfoList = _strokeInfoList.ToList();
                        _strokeInfoList.Clear();
                    }
                    catch (InvalidOperationException)
                    {
                        return;
                    }

                    var log = new StringBuilder();

                    foreach (var pair in strokeInfoList)
                    {
                        var strokeInfo = pair.Value;
                        if (strokeInfo == null)
                        {
                            if (DebuggingProperties.IsDebug)
                                throw new ArgumentException("strokeInfo 为空请将小明叫过来");
                            continue;
                        }

                        // LostCapture：失去某元素的鼠标捕获，可能是 Alt+Tab 切走的时候导致的
                        strokeInfo.LostCapture = true;

                        var inkRender = strokeInfo.InkRenderInfo;
                        if (inkRender == null)
                        {
                            OnStylusLeaveError("inkRender 为空");
                            continue;
                        }

                        // A stroke with finished segment visuals is handed to the synchronizer;
                        // otherwise its in-progress visuals are passed to the canvas as drying
                        // visuals.
                        if (inkRender.StrokeVisualList.Count > 0)
                        {
                            OnStylusLeaveSuccessful(strokeInfo);
                        }
                        else
                        {
                            OnStylusLeaveFail(inkRender);
                        }
                    }

                    // Listeners are notified once per leave, on the touch dispatcher, after all
                    // strokes are handed over.
                    if (this.InkCanvas != null)
                        this.InkCanvas.RunInTouchDispatcher(OnStrokesCollected);


                    // Problems are gathered in log by the local functions below and reported
                    // together after the loop.
                    if (log.Length > 0)
                    {
                        LogTracer.Error(log.ToString());
                        if (DebuggingProperties.IsDebug)
                            throw new ArgumentNullException(log.ToString());
                    }

                    void OnStylusLeaveError(string str)
                    {
                        log.Append($"OnStylusLeave {str}\r\n");
                    }

                    void OnStylusLeaveSuccessful(StrokeInfo strokeInfo)
                    {
                        var inkSynchronizer = this._inkSynchronizer;
                        if (inkSynchronizer == null)
                        {
                            OnStylusLeaveError("_inkSynchronizer 为空");
                            return;
                        }
                        inkSynchronizer.AddRawStroke(strokeInfo);
                    }

                    void OnStylusLeaveFail(InkRenderInfo inkRender)
                    {
                        DryingDrawingVisual drawingVisual = new DryingDrawingVisual(inkRender.ContainerVisual,
                            inkRender.GetInkRenderDryingDrawVisual());
                        var inkCanvas = this.InkCanvas;
                        if (inkCanvas == null)
                        {
                            OnStylusLeaveError("inkCanvas 为空");
                            return;
                        }

                        inkCanvas.AddDryingDrawingVisualList(drawingVisual);
                    }
                }

                base.OnStylusLeave(rawStylusInput, confirmed);
            }
            catch (Exception ex)
            {
                ThrowDynamicRendererUnhandledException(nameof(OnStylusLeave), ex);
            }
        }

        protected void OnStrokesCollected()
        {
            StrokesCollected?.Invoke(this, EventArgs.Empty);
        }

        #region Tracing

        [Conditional("DEBUG")]
        private void Trace(string str)
        {
        }

        #endregion

        /// <summary>
        /// Send priority puts the work ahead of normal dispatcher work, and one stroke always uses
        /// the same dispatcher, so its Down, Move and Up work runs in the order queued.
        /// </summary>
        private void Run(StrokeInfo strokeInfo, Action action)
        {
            strokeInfo.InkRenderInfo.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    LogTracer.Error(exception);
                    if (Debugger.IsAttached)
                        Debugger.Break();
                }
            }, DispatcherPriority.Send);
        }

        /// <summary> 在 Application.Current.Dispatcher 线程抛出异常 </summary>
        private static void ThrowDynamicRendererUnhandledException(string message, Exception exception)
        {
            // Raising the exception inside a dispatcher callback makes it surface through the
            // application's unhandled-exception handling; with no Application.Current it is
            // dropped.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                throw new DynamicRendererUnhandledException(message, exception)));
        }
    }
}
