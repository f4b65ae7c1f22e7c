/*
 * Turns pen input into high-precision ink. While a stroke is drawn, a nested dynamic renderer
 * shows it live through an InkStrokeRender. When the stroke finishes, StrokeSynchronizerToElement
 * turns its points into a HighPrecisionInkElement. OnSwitchOn must run first, because it loads the
 * board's HighPrecisionWritingModeBoardSettings, which both paths read. The mode owns one
 * WritingInkRecorder that both paths share: when detail collection is on, the renderer feeds it on
 * every down, move and up, and the finished-stroke conversion takes the details back out for that
 * stylus device.
 */
using System.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Elements;
using Sytazo.Paint.Inks.HighPrecision.Elements;
using Sytazo.Paint.Inks.PointToGeometry;
using Sytazo.Paint.Inks.Visual_;
using Sytazo.Paint.Settings;
using InkSynchronizer;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    /// <summary>
    /// 使用动态压感控制墨迹笔锋的墨水录入模式。
    /// </summary>
    public class HighPrecisionInputFromBoardWritingMode : DynamicPressureFactorInputFromBoardWritingMode
    {
        public HighPrecisionInputFromBoardWritingMode(PressureFactorConverter converter) : base(converter)
        {
        }

        protected HighPrecisionInputFromBoardWritingMode()
        {
        }

        protected override void OnSwitchOn()
        {
            var board = GetBoard();
            // The settings and the detail-collection flag are assigned before base.OnSwitchOn, so
            // they are already in place for the renderer and the stroke conversion, which read
            // them through this mode instance.
            HighPrecisionSettings = board.GetSettings<HighPrecisionWritingModeBoardSettings>();
            NeedCollectStrokeDetails = HighPrecisionSettings.NeedCollectStrokeDetails;
            base.OnSwitchOn();
        }

        protected override void OnSwitchOff()
        {
            base.OnSwitchOff();
        }

        /// <summary>
        /// Created once per mode and shared with the nested renderer, which records into it;
        /// finished strokes read from it by stylus device id.
        /// </summary>
        private WritingInkRecorder WritingInkRecorder { get; } = new WritingInkRecorder();

        /// <summary>
        /// Copied from the settings only at switch-on, so a later change to the settings takes
        /// effect the next time the mode is switched on.
        /// </summary>
        private bool NeedCollectStrokeDetails { get; set; }

        protected override Framework.Element StrokeSynchronizerToElement(StrokeSynchronizer synchronizer)
        {
            var stylusPointCollection = synchronizer.StylusPointCollection;
            // A stroke with no points, or a null point collection, yields null instead of an
            // element.
            if (stylusPointCollection is null || !stylusPointCollection.Any())
            {
                return null;
            }

            // The drawing attributes are cloned so that the new element does not share the
            // synchronizer's attributes object.
            var drawingAttributes = synchronizer.DrawingAttributes.Clone();

            var combinedStroke = new CombinedStroke(stylusPointCollection, drawingAttributes);
            if (NeedCollectStrokeDetails)
            {
                // Takes the details the renderer recorded for this stylus device during the stroke
                // and attaches them to the combined stroke.
                combinedStroke.StrokePointDetailsList = WritingInkRecorder.PopStrokePointDetails(synchronizer.StylusDeviceId);
            }

            return new HighPrecisionInkElement(combinedStroke, HighPrecisionSettings.InkStrokeRenderSettings);
        }

        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            // Each call creates a new renderer and replaces the one exposed by DynamicRenderer.
            DynamicRenderer = new HighPrecisionDynamicRenderer(inkCanvas, this);
            return DynamicRenderer;
        }

        public HardPenInputFromBoardDynamicRenderer DynamicRenderer { get; private set; }

        private HighPrecisionWritingModeBoardSettings HighPrecisionSettings { get; set; }

        private class HighPrecisionDynamicRenderer : DynamicPressureFactorDynamicRenderer
        {
            /// <summary>
            /// The owning mode, read for the shared recorder, the detail-collection flag and the
            /// settings.
            /// </summary>
            private readonly HighPrecisionInputFromBoardWritingMode _softPenMode;

            public HighPrecisionDynamicRenderer(InkCanvas inkCanvas, HighPrecisionInputFromBoardWritingMode softPenMode) : base(
                inkCanvas, softPenMode)
            {
                _softPenMode = softPenMode;
            }

            protected override void OnInit()
            {
                // The completed-stroke renderer and the tip builder both receive this same
                // InkStrokeRender, so live and finished drawing of a stroke go through one
                // renderer.
                Render = new HighPrecisionInkRender(InkStrokeRender);
            }

            public override InkStrokeTipBuilder GetInkStrokeTipBuilder()
            {
                return new HighPrecisionInkStrokeTipBuilder(_softPenMode, InkStrokeRender);
            }

            private InkStrokeRender _inkStrokeRender;

            private InkStrokeRender InkStrokeRender
            {
                get
                {
                    // Built on first use and then cached for this renderer's lifetime. With no
                    // settings or no InkStrokeRenderSettings, the shared
                    // HighPrecisionInkStrokeRender.Instance is used; otherwise a new renderer is
                    // built from those settings.
                    if (_inkStrokeRender is null)
                    {
                        var renderSetting = Settings?.InkStrokeRenderSettings;
                        if (renderSetting is null)
                        {
                            _inkStrokeRender = HighPrecisionInkStrokeRender.Instance;
                        }
                        else
                        {
                            _inkStrokeRender = new InkStrokeRender(renderSetting);
                        }
                    }

                    return _inkStrokeRender;
                }
            }

            protected override void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                // Details are recorded before the base handler runs, for down, move and up alike,
                // so every point batch of the stroke reaches the recorder.
                CollectStrokePointDetails(stylusPointCollectionInfo);
                base.OnDown(stylusPointCollectionInfo);
            }

            protected override void OnMove(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                CollectStrokePointDetails(stylusPointCollectionInfo);
                base.OnMove(stylusPointCollectionInfo);
            }

            protected override void OnUp(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                CollectStrokePointDetails(stylusPointCollectionInfo);
                base.OnUp(stylusPointCollectionInfo);
            }

            private void CollectStrokePointDetails(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                // Read from the mode on each call, so it reflects the value set at the last
                // switch-on.
                if (NeedCollectStrokeDetails)
                {
                    WritingInkRecorder.CollectStrokePointDetails(stylusPointCollectionInfo);
                }
            }

            private WritingInkRecorder WritingInkRecorder => _softPenMode.WritingInkRecorder;
            
            private bool NeedCollectStrokeDetails => _softPenMode.NeedCollectStrokeDetails;
            
            private HighPrecisionWritingModeBoardSettings Settings => _softPenMode.HighPrecisionSettings;
            
            private class HighPrecisionInkStrokeTipBuilder : DynamicPressureFactorInkStrokeTipBuilder
            {
                public HighPrecisionInkStrokeTipBuilder(DynamicPressureFactorInputFromBoardWritingMode softInputFromBoardWritingMode, InkStrokeRender inkStrokeRender) : base(softInputFromBoardWritingMode)
                {
                    InkStrokeRender = inkStrokeRender;
                }

                public InkStrokeRender InkStrokeRender { get; }

                public override System.Windows.Media.DrawingVisual CreateStroke()
                {
                    // CreateStroke has to run before Redraw, since Redraw draws into the visual
                    // stored here.
                    StrokeTipVisual = new HighPrecisionStrokeTipVisual(Brush, DrawingAttributes, InkStrokeRender);
                    return StrokeTipVisual;
                }

                public override void Redraw()
                {
                    // Renders the current tip points with the renderer passed in at construction.
                    StrokeTipVisual.Redraw(StrokeTipCollection);
                }

                private HighPrecisionStrokeTipVisual StrokeTipVisual { get; set; }
            }

            /// <summary>
            /// 危险：此类内部的一切成员非框架使用者不得使用。
            /// </summary>
            public class HighPrecisionStrokeTipVisual : System.Windows.Media.DrawingVisual
            {
                private readonly System.Windows.Media.SolidColorBrush _brush;

                private readonly System.Windows.Ink.DrawingAttributes _drawingAttributes;

                private readonly InkStrokeRender _inkStrokeRender;

                public HighPrecisionStrokeTipVisual(System.Windows.Media.SolidColorBrush brush,
                    System.Windows.Ink.DrawingAttributes drawingAttributes, InkStrokeRender inkStrokeRender)
                {
                    _brush = brush;
                    _drawingAttributes = drawingAttributes;
                    _inkStrokeRender = inkStrokeRender;
                }

                public void Redraw(System.Windows.Input.StylusPointCollection stylusPoints)
                {
                    // RenderOpen replaces whatever the visual drew before, so each Redraw draws
                    // the full point collection again rather than appending to it.
                    using (var drawingContext = RenderOpen())
                    {
                        _inkStrokeRender.RenderInk(drawingContext, stylusPoints, _drawingAttributes,
                            _brush);
                    }
                }
            }
        }

        private class HighPrecisionInkRender : DynamicRenderer.InkRenderer
        {
            public HighPrecisionInkRender(InkStrokeRender inkStrokeRender)
            {
                InkStrokeRender = inkStrokeRender;
            }

            protected override StrokeVisual CreateStrokeVisual(DynamicRenderer.StrokeInfo strokeInfo,
                System.Windows.Input.StylusPointCollection stylusPointCollection)
            {
                // Each stroke visual gets the stroke's fill brush and attributes plus the shared
                // InkStrokeRender.
                return new HighPrecisionStrokeVisual(strokeInfo.FillSolidColorBrush, strokeInfo.DrawingAttributes,
                    stylusPointCollection, InkStrokeRender);
            }

            private InkStrokeRender InkStrokeRender { get; }
        }

        private class HighPrecisionStrokeVisual : StrokeVisual
        {
            private readonly System.Windows.Ink.DrawingAttributes _drawingAttributes;
            private readonly System.Windows.Media.Brush _brush;

            public HighPrecisionStrokeVisual(System.Windows.Media.SolidColorBrush brush,
                System.Windows.Ink.DrawingAttributes drawingAttributes,
                System.Windows.Input.StylusPointCollection stylusPointCollection, InkStrokeRender inkStrokeRender
            ) : base(brush, drawingAttributes, stylusPointCollection)
            {
                InkStrokeRender = inkStrokeRender;
                // Set together with the CustomRedraw override below, which draws the stroke
                // through InkStrokeRender with the brush and attributes kept here.
                ShouldUseCustomRedraw = true;
                _drawingAttributes = drawingAttributes;
                _brush = brush;
            }

            private InkStrokeRender InkStrokeRender { get; }

            protected override void CustomRedraw()
            {
                using (var drawingContext = RenderOpen())
                {
                    // Uses the points of the visual's Stroke, so the drawing follows whatever
                    // points the stroke holds at redraw time.
                    InkStrokeRender.RenderInk(drawingContext, Stroke.StylusPoints, _drawingAttributes, _brush);
                }
            }
        }
    }
}
