/*
 * Drives high-precision erasing for one slide by turning each pointer's down, move and up events
 * into calls on a per-pointer eraser handler. OnSwitchOn must run first: it loads the board
 * settings and creates the ErasingSynchronizer that every handler shares. OnInputStarting then
 * captures the monitor size and the slide-to-device ratio that GetTouchSize uses for scaling. Each
 * device event builds an EraserTouchEventArgs from the first stylus point: the size comes from the
 * stylus width and height, and the rotation comes from azimuth or from the mouse-wheel angle.
 * OnInputCompleted finishes every handler, collects the erase operations into a single undo entry
 * and raises ErasingCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Documents;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows;
using Sytazo.Windows.Input;
using Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing;
using Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    /// <summary>
    /// 高精度擦除模式操作。
    /// </summary>
    public class HighPrecisionEraserModeOperation :
        IModeDownMoveUpOperation,
        IModePrepareOperation,
        IModeInputPrepareOperation
    {
        /// <summary>
        /// 获取或设置与操作相关的页面。
        /// </summary>
        public Slide CurrentSlide { get; set; }

        /// <summary>
        /// Holds the last computed eraser angle in degrees. The mouse wheel adjusts it, and
        /// GetRotation falls back to it when the stylus reports no azimuth.
        /// </summary>
        private double Rotation { get; set; }

        /// <summary>
        /// 表示擦除器相关的设置。
        /// </summary>
        protected EraserSettings EraserSettings { get; set; }

        /// <summary>
        /// 高精度擦除器设置。
        /// </summary>
        protected HighPrecisionEraserBoardSettings HighPrecisionEraserBoardSettings { get; set; }

        /// <summary>
        /// 获取显示器的边界（设备像素）。
        /// </summary>
        protected Size MonitorSize { get; private set; }

        /// <summary>
        /// 表示当前板书或页面到设备的缩放大小。
        /// </summary>
        protected Size SlideMonitorRatio { get; private set; }

        /// <summary>
        /// 擦除中同步擦除接口。
        /// </summary>
        protected ErasingSynchronizer ErasingSynchronizer { get; set; }

        /// <summary>
        /// 获取手写板
        /// </summary>
        /// <returns>页面所在的手写板。</returns>
        [CanBeNull]
        protected Board GetBoard() => (CurrentSlide as FrameworkElement)?.Parent as Board;

        /// <summary>
        /// 获取或创建高精度擦除模式 Ink 处理器。
        /// </summary>
        /// <param name="e">路径信息。</param>
        /// <returns>高精度处理器。</returns>
        protected virtual IHighPrecisionEraserHandler GetOrCreateEraserInkHandler(ModeInputEventArgs e)
        {
            // Each input id keeps one handler from down through up. Repeated calls for the same id
            // return the cached handler instead of creating a new one.
            if (!EraserInkHandlerList.TryGetValue(e.Id, out var eraseInkHandler))
            {
                // A creator delegate in the settings takes precedence over the handler-type
                // setting.
                if (HighPrecisionEraserBoardSettings.HighPrecisionEraserInkHandlerCreator != null)
                {
                    eraseInkHandler = HighPrecisionEraserBoardSettings.HighPrecisionEraserInkHandlerCreator.Invoke(e);
                }
                else
                {
                    if (HighPrecisionEraserBoardSettings.HighPrecisionEraserInkHandlerType == HighPrecisionEraserInkHandlerType.CircleEraser)
                    {
                        eraseInkHandler = new CircleEraserHandler(e.Id, CurrentSlide, EraserSettings, GetBoard(), this.ErasingSynchronizer);
                    }
                    else
                    {
                        eraseInkHandler = new CornerRadiusRectangleEraserHandler(e.Id, CurrentSlide, EraserSettings, GetBoard(), this.ErasingSynchronizer);
                    }
                }

                // The handler is stored before it is returned, so later move and up events for
                // this id reuse it until OnInputCompleted clears the dictionary.
                EraserInkHandlerList[e.Id] = eraseInkHandler;
            }

            return eraseInkHandler;
        }

        /// <summary>
        /// 获取擦除设备的输入数据。
        /// </summary>
        /// <param name="context">输入上下文。</param>
        /// <returns>擦除设备的输入数据。</returns>
        protected virtual EraserTouchEventArgs GetEraserTouchEventArgs(InputContext context)
        {
            // Rotation is overwritten here. When the stylus has no azimuth, the value is
            // recomputed from itself, so any wheel adjustment is kept.
            Rotation = GetRotation(context);
            var size = GetTouchSize(context);

            var contentScaleX = 1d;
            var contentScaleY = 1d;

            if (CurrentSlide.Parent is Board board)
            {
                contentScaleX = board.ContentScaleX;
                contentScaleY = board.ContentScaleY;
            }

            var e = context.ModeInputEventArgs;
            // The touch height is passed before the width, and the angle is shifted by 90 degrees
            // before it reaches the handler.
            return new EraserTouchEventArgs(e.Id, e.Position.X, e.Position.Y,
                                                size.Height, size.Width,
                                                Rotation + 90,
                                                contentScaleX, contentScaleY);
        }

        /// <summary>
        /// 获取擦除设备的面积。
        /// </summary>
        /// <param name="context">输入上下文。</param>
        /// <returns>擦除设备的尺寸。</returns>
        protected virtual Size GetTouchSize(InputContext context)
        {
            // The size comes from the first stylus point of the event. Without a Width or Height
            // property, the default eraser size divided by the board's content scale is used.
            var stylusPoint = context.FirstStylusPoint;
            var contentScaleX = 1d;
            var contentScaleY = 1d;

            if (CurrentSlide.Parent is Board board)
            {
                contentScaleX = board.ContentScaleX;
                contentScaleY = board.ContentScaleY;
            }
            var sizeX = Sytazo.Paint.Settings.EraserSettings.DefaultEraserSize.Width / contentScaleX;
            if (stylusPoint.HasProperty(StylusPointProperties.Width))
            {
                sizeX = stylusPoint.GetPropertyValue(StylusPointProperties.Width);

                var widthProperty = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.Width);
                if (widthProperty != null)
                {
                    // The raw stylus width is mapped to device pixels against the property's
                    // maximum, then to slide units. For example, a value of 1000 with a maximum of
                    // 10000, a monitor width of 1920 and a ratio of 2 gives 96.
                    sizeX = sizeX * MonitorSize.Width / widthProperty.Maximum / SlideMonitorRatio.Width;
                }
            }

            var sizeY = Sytazo.Paint.Settings.EraserSettings.DefaultEraserSize.Height / contentScaleY;
            if (stylusPoint.HasProperty(StylusPointProperties.Height))
            {
                sizeY = stylusPoint.GetPropertyValue(StylusPointProperties.Height);

                var heightProperty = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.Height);
                if (heightProperty != null)
                {
                    sizeY = sizeY * MonitorSize.Height / heightProperty.Maximum / SlideMonitorRatio.Height;
                }
            }

            // Each side is clamped to at least 30 divided by the content scale. At a scale of 2,
            // sides smaller than 15 become 15.
            var borderMin = 30d / contentScaleX;

            if (sizeX < borderMin) {
                sizeX = borderMin;
            }

            borderMin = 30d / contentScaleY;
            
            if (sizeY < borderMin) {
                sizeY = borderMin;
            }
            
            return new Size(sizeX, sizeY);
        }

        /// <summary>
        /// 获取擦除设备的旋转角度。
        /// </summary>
        /// <param name="context">输入上下文。</param>
        /// <returns>旋转角度。</returns>
        protected virtual double GetRotation(InputContext context)
        {
            // Returns degrees. Radian readings are divided by the resolution, negated and
            // converted to degrees; other units are only divided by the resolution.
            var angle = 0d;

            var stylusPoint = context.FirstStylusPoint;
            if (stylusPoint.HasProperty(StylusPointProperties.AzimuthOrientation))
            {
                var rotation = stylusPoint.GetPropertyValue(StylusPointProperties.AzimuthOrientation);

                var rotationProperty = stylusPoint.Description.GetPropertyInfo(StylusPointProperties.AzimuthOrientation);
                // When the azimuth property is present but has no property info, the angle stays 0
                // rather than falling back to Rotation.
                if (rotationProperty != null)
                {
                    if (rotationProperty.Unit == StylusPointPropertyUnit.Radians)
                    {
                        angle = -rotation / rotationProperty.Resolution * 180.0f / Math.PI;
                    }
                    else
                    {
                        angle = rotation / rotationProperty.Resolution;
                    }
                }
            }
            else
            {
                // Without azimuth data the current Rotation is returned, so wheel adjustments made
                // during erasing take effect.
                angle = Rotation;
            }

            return angle;
        }

        /// <summary>
        /// 添加操作历史。
        /// </summary>
        /// <param name="operations">要记录的操作。</param>
        protected virtual void AddUndoRedo(IEnumerable<IOperation> operations)
        {
            // An undo entry is added only when at least one operation exists, and all operations
            // go into a single combined entry so one undo restores the whole erase.
            if (operations.Any())
            {
                Board.GetUndoRedoProvider(CurrentSlide)?.Insert(new ElementCombinationOperation(CurrentSlide, operations.ToArray()));
            }
        }

        /// <summary>
        /// 开启时调用的方法。
        /// </summary>
        public void OnSwitchOn()
        {
            // Settings and the synchronizer must exist before any input, because
            // GetOrCreateEraserInkHandler passes them to every handler it creates.
            var board = this.GetBoard();
            this.EraserSettings = board.GetSettings<EraserSettings>();
            this.HighPrecisionEraserBoardSettings = board.GetSettings<HighPrecisionEraserBoardSettings>();
            this.ErasingSynchronizer = new ErasingSynchronizer(CurrentSlide);
            // The wheel handler is attached here and detached in OnSwitchOff; it adjusts Rotation
            // only while the mode is active.
            this.CurrentSlide.MouseWheel += CurrentSlide_MouseWheel;
        }

        /// <summary>
        /// 关闭时的方法。
        /// </summary>
        public void OnSwitchOff()
        {
            this.CurrentSlide.MouseWheel -= CurrentSlide_MouseWheel;
        }

        #region 擦除

        /// <summary>
        /// 擦除开始时调用。
        /// </summary>
        public void OnInputStarting(ModeInputEventArgs e)
        {
            // MonitorSize and SlideMonitorRatio are zero until this runs, and GetTouchSize divides
            // by SlideMonitorRatio, so this must precede the device events.
            MonitorSize = this.CurrentSlide.GetMonitor().PixelBounds.Size;
            SlideMonitorRatio = this.CurrentSlide.GetScalingRatioToDevice();

            // The shared synchronizer is reset so that a new erase gesture starts with no pending
            // operations.
            this.ErasingSynchronizer.Reset();
        }

        /// <summary>
        /// 擦除结束时调用。
        /// </summary>
        public void OnInputCompleted(ModeInputEventArgs e)
        {
            // A copy of the handlers is taken because the dictionary is cleared right away, while
            // CompleteEraser runs later on the slide's dispatcher.
            var list = EraserInkHandlerList.ToList();
            CurrentSlide.Dispatcher.InvokeAsync(() =>
            {
                foreach (var item in list)
                {
                    item.Value.CompleteEraser();
                }
            });

            // The dictionary is cleared so the next gesture creates fresh handlers, even if it
            // reuses the same input ids.
            EraserInkHandlerList.Clear();

            // Element operations come first, then ink operations, and both go into the same undo
            // entry.
            var elementOperations = ErasingSynchronizer.FinishEraseElements();
            var inkOperations = ErasingSynchronizer.FinishEraseInks();

            AddUndoRedo(elementOperations.Concat(inkOperations));
            ErasingCompleted?.Invoke(this, new ErasingCompletedEventArgs(true));
        }

        /// <summary>
        /// 在设备按下是调用。
        /// </summary>
        public void OnDeviceDown(ModeInputEventArgs e)
        {
            // Down, move and up each build a context tagged Started, Delta or Completed. Any of
            // them creates the handler if the id has none yet.
            GetOrCreateEraserInkHandler(e).StartEraser(GetEraserTouchEventArgs(new InputContext(e, InputInfo.Started)));
        }

        /// <summary>
        /// 在设备移动过程中调用。
        /// </summary>
        public void OnDeviceMove(ModeInputEventArgs e)
        {
            var eraserInkHandler = GetOrCreateEraserInkHandler(e);

            eraserInkHandler.ContinueEraser(GetEraserTouchEventArgs(new InputContext(e, InputInfo.Delta)));
        }

        /// <summary>
        /// 在设备抬起时调用。
        /// </summary>
        public void OnDeviceUp(ModeInputEventArgs e)
        {
            GetOrCreateEraserInkHandler(e).FinishEraser(GetEraserTouchEventArgs(new InputContext(e, InputInfo.Completed)));
        }

        /// <summary>
        /// 擦除完成时的事件。
        /// </summary>
        public event EventHandler<ErasingCompletedEventArgs> ErasingCompleted;
        #endregion

        #region 设置

        /// <summary>
        /// handle擦的处理器。
        /// </summary>
        protected Dictionary<int, IHighPrecisionEraserHandler> EraserInkHandlerList { get; } = new Dictionary<int, IHighPrecisionEraserHandler>();

        private void CurrentSlide_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel delta unit adds 1/20 of a degree, so a delta of 120 rotates the eraser by
            // 6 degrees.
            Rotation += e.Delta / 20d;
        }
        #endregion

        /// <summary>
        /// 输入上下文。
        /// </summary>
        protected struct InputContext
        {
            /// <summary>
            /// 创建输入上下文信息。
            /// </summary>
            /// <param name="modeInputEventArgs">输入事件参数。</param>
            /// <param name="inputInfo">输入信息。</param>
            public InputContext(ModeInputEventArgs modeInputEventArgs, InputInfo inputInfo) : this()
            {
                ModeInputEventArgs = modeInputEventArgs;
                InputInfo = inputInfo;
            }

            /// <summary>
            /// 获取输入事件参数。
            /// </summary>
            public readonly ModeInputEventArgs ModeInputEventArgs { get; }

            /// <summary>
            /// 获取输入信息。
            /// </summary>
            public readonly InputInfo InputInfo { get; }

            /// <summary>
            /// Caches the first stylus point so that size and rotation lookups read the stylus
            /// points only once per context.
            /// </summary>
            private StylusPoint? _firstStylusPoint;

            /// <summary>
            /// 获取第一个覆盖范围。
            /// </summary>
            public StylusPoint FirstStylusPoint
            {
                get
                {
                    // FirstOrDefault yields a default StylusPoint when the event has no points,
                    // and that value is cached like any other.
                    return this._firstStylusPoint ?? (this._firstStylusPoint = this.ModeInputEventArgs.GetStylusPoints().FirstOrDefault()).Value;
                }
            }
        }

        /// <summary>
        /// 输入信息。
        /// </summary>
        protected enum InputInfo : short
        {
            /// <summary>
            /// 表示已开始输入。
            /// </summary>
            Started = 0,

            /// <summary>
            /// 表示正在输入。
            /// </summary>
            Delta = 1,

            /// <summary>
            /// 表示已完成输入。
            /// </summary>
            Completed = 2,

            /// <summary>
            /// 表示已取消输入。
            /// </summary>
            Canceled = 3,
        }
    }
}
