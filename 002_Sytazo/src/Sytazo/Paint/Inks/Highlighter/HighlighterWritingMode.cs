/*
 * Writing mode that takes board input, shows live strokes in translucent container visuals and
 * turns each finished stroke into a HighlighterInk. OnSwitchOn loads the slide settings and
 * subscribes to their changes, and OnSwitchOff unsubscribes; each change pushes InkBoardSettings
 * to the dynamic renderer. The renderer sets the tip shape and the container opacity on each
 * visual's own dispatcher. Mouse input uses one container, while touch input takes containers from
 * a cache list that reuses empty ones, and Stop clears both. Opacity sits on the container, not on
 * each segment, so overlapping parts of one live stroke are composited first and then made
 * translucent together.
 */
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Paint.Erasing;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Pens.Compatible;
using Sytazo.Paint.Inks.Strokes.Synchronizers;
using Sytazo.Paint.Inks.Strokes.Synchronizers.Standard;
using Sytazo.Paint.Inputs;
using Sytazo.Windows.Mathematics.Geometries;

namespace Sytazo.Paint.Inks.Highlighter
{
    /// <summary>
    /// desktop 的writemode, 声明了对应的脏区算法
    /// </summary>
    public class HighlighterWritingMode : HardPenInputFromBoardWritingMode
    {
        /// <summary>
        /// Set in OnSwitchOn; HighlighterDynamicRenderer reads the opacity and the ratio through
        /// it.
        /// </summary>
        private HighlighterWritingModeSettings HighlighterWritingModeSettings { get; set; }

        /// <summary>
        /// 创建虚墨迹渲染器
        /// </summary>
        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new HighlighterDynamicRenderer(inkCanvas, this);
        }

        /// <summary>
        /// 允许时挂入设置中对象的属性更改
        /// </summary>
        protected override void OnSwitchOn()
        {
            this.HighlighterWritingModeSettings = CurrentSlide.GetSettings<HighlighterWritingModeSettings>();
            // Subscribed before base.OnSwitchOn, so a change made during switch-on already reaches
            // the renderer.
            HighlighterWritingModeSettings.PropertyChanged += HighlighterWritingModeSettings_PropertyChanged;
            base.OnSwitchOn();
        }

        /// <summary>
        /// 不允许时挂出
        /// </summary>
        protected override void OnSwitchOff()
        {
            // Unsubscribes the handler added in OnSwitchOn; switching off first would use unset
            // settings.
            HighlighterWritingModeSettings.PropertyChanged -= HighlighterWritingModeSettings_PropertyChanged;
            base.OnSwitchOff();
        }

        // 参数变化更新动态渲染器的暂时墨迹笔刷样式
        private void HighlighterWritingModeSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any setting change, whatever the property name, refreshes the renderer's attributes
            // and opacity.
            InkCanvas.DynamicRenderer.UpdateInkBoardSettings(InkBoardSettings);
        }

        /// <summary>
        /// 将标准墨迹转换为画板的墨迹。
        /// </summary>
        /// <param name="synchronizer"></param>
        /// <returns></returns>
        protected override Element StrokeSynchronizerToElement(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            // A null or empty point collection yields no element.
            var stylusPoints = synchronizer.StylusPointCollection;
            if (stylusPoints?.Any() != true)
                return null;
            // Cloned so later changes to the synchronizer's attributes do not alter this stroke.
            var drawingAttributes = synchronizer.DrawingAttributes.Clone();
            CombinedStroke combinedStroke = new CombinedStroke(stylusPoints, drawingAttributes);
            // 调用WPF内核方法来计算墨迹的图形
            combinedStroke.GetGeometry(combinedStroke.DrawingAttributes);

            // The finished ink takes the opacity from the current settings.
            var innerInk = HighlighterInk.CreateHighlighterInkFromSlideStroke(combinedStroke);
            innerInk.HighlighterOpacity = HighlighterWritingModeSettings.HighlighterOpacity;
            return innerInk;
        }
        

        /// <summary>
        /// desktop 古早动态脏区算法
        /// </summary>
        protected override void EndDry(InkSynchronizer synchronizer)
        {
            // Base drying is queued on the slide's dispatcher and runs later, so this method
            // returns before drying finishes.
            CurrentSlide.Dispatcher.InvokeAsync(() =>
            {
                base.EndDry(synchronizer);
            });
        }

        /// <summary>
        /// 虚墨迹渲染器
        /// </summary>
        private class HighlighterDynamicRenderer : HardPenInputFromBoardDynamicRenderer
        {
            private HighlighterWritingMode HighlighterWritingMode { get; }

            public HighlighterDynamicRenderer(InkCanvas inkCanvas, HighlighterWritingMode highlighterWritingMode)
                : base(inkCanvas)
            {
                HighlighterWritingMode = highlighterWritingMode;
            }
            
            public override void UpdateInkBoardSettings(Paint.Settings.InkBoardSettings inkBoardSettings)
            {
                base.UpdateInkBoardSettings(inkBoardSettings);

                // Read once, and the same value is passed to every visual below.
                var opacity = HighlighterWritingModeSettings.HighlighterOpacity;
                // 更新透明度
                if (HighlighterWritingMode != null)
                {
                    var mouseVisual = MouseContainerVisual;
                    // The local copy keeps the lambda on this visual even if Stop clears the
                    // property before it runs.
                    mouseVisual?.Dispatcher.InvokeAsync(() => mouseVisual.Opacity = opacity);

                    // Takes a snapshot so the deferred loop is not affected by later list changes;
                    // every touch container is a child of one parent, so the first one's
                    // dispatcher serves them all.
                    var touchContainerVisuals = TouchContainerVisualCacheList.ToArray();
                    if (touchContainerVisuals.Any())
                    {
                        touchContainerVisuals[0].Dispatcher.InvokeAsync(() =>
                        {
                            foreach (var virtualInkContainerVisual in touchContainerVisuals)
                            {
                                virtualInkContainerVisual.Opacity = opacity;
                            }
                        });
                    }
                }
            }

            /// <summary>
            /// 虚函数。屏蔽原来的设置
            /// </summary>
            protected override DrawingAttributes UpdateDrawingAttributes(Paint.Settings.InkBoardSettings inkBoardSettings)
            {
                // Without a writing mode, the base attributes are kept.
                if (HighlighterWritingMode == null)
                {
                    return base.UpdateDrawingAttributes(inkBoardSettings);
                }

                // Elliptical tip without curve fitting and with pressure; its height is thickness
                // times WidthHeightRatio, so thickness 8 with ratio 0.5 gives an 8 by 4 tip.
                return new DrawingAttributes
                {
                    FitToCurve = false,
                    IgnorePressure = false,
                    StylusTip = StylusTip.Ellipse,
                    Color = inkBoardSettings.InkColor,
                    Width = inkBoardSettings.InkThickness,
                    Height = inkBoardSettings.InkThickness * HighlighterWritingModeSettings.WidthHeightRatio,
                };
            }

            /// <summary>
            /// 获取用于渲染虚墨迹的容器
            /// </summary>
            /// <param name="stylusDeviceId"></param>
            /// <returns></returns>
            protected override ContainerVisual GetContainerVisual(int stylusDeviceId)
            {
                // Device id 0 is treated as the mouse, and it keeps one container until Stop
                // clears it.
                if (stylusDeviceId == 0)
                {
                    if (MouseContainerVisual == null)
                    {
                        var containerVisual = new ContainerVisual
                        {
                            // 暂时墨迹容器透明
                            Opacity = HighlighterWritingModeSettings.HighlighterOpacity,
                        };
                        // Added under the mouse host so it is drawn, with the settings opacity
                        // applied to the whole live stroke.
                        InkCanvas.InkFromMouseContainerVisual.Children.Add(containerVisual);
                        MouseContainerVisual = containerVisual;
                    }
                    return MouseContainerVisual;
                }
                else
                {
                    // Invoke blocks until the touch dispatcher returns a container, whether newly
                    // made or reused.
                    ContainerVisual visual = null;
                    // 在 InkCanvas 的容器必须使用跨线程方式挂入
                    InkCanvas.InkFromTouchContainerVisual.Dispatcher.Invoke(() =>
                    {
                        visual = GetTouchContainerVisual();
                    });
                    // Appended whether it is new or reused from the cache.
                    TouchContainerVisualCacheList.Add(visual);
                    return visual;
                }
            }

            /// <summary>
            /// 重写基类的Stop(), 橡皮擦往下继承的话擦的颜色没法改变
            /// </summary>
            public override void Stop()
            {
                // 清除容器
                if (MouseContainerVisual != null)
                {
                    // Nulling the property makes the next mouse stroke build a new container; both
                    // the old one and the visual supplied by RunInMouseDispatcher are emptied on
                    // the mouse dispatcher.
                    InkCanvas.RunInMouseDispatcher(visual =>
                    {
                        var mouseVisual = MouseContainerVisual;
                        MouseContainerVisual = null;
                        mouseVisual.Children.Clear();
                        visual.Children.Clear();
                    });
                }

                // The list is copied and then cleared, so only containers present now are emptied
                // on the touch dispatcher.
                var touchContainerVisuals = TouchContainerVisualCacheList.ToList();
                TouchContainerVisualCacheList.Clear();
                if (touchContainerVisuals.Any())
                {
                    InkCanvas.RunInTouchDispatcher(visual =>
                    {
                        foreach (var virtualInkContainerVisual in touchContainerVisuals)
                        {
                            virtualInkContainerVisual.Children.Clear();
                        }
                        visual.Children.Clear();
                    });
                }
            }

            // 创建看不到显示的墨迹容器, Visual
            private ContainerVisual GetTouchContainerVisual()
            {
                // A cached container with no children is free and is reused before a new one is
                // made.
                var visual = TouchContainerVisualCacheList.FirstOrDefault(temp => temp.Children.Count == 0);
                if (visual == null)
                {
                    // 创建一个墨迹容器 - Visual。
                    visual = new ContainerVisual
                    {
                        // 暂时墨迹容器透明
                        Opacity = HighlighterWritingModeSettings.HighlighterOpacity,
                    };
                    // New containers start with the current opacity under the touch host.
                    InkCanvas.InkFromTouchContainerVisual.Children.Add(visual);
                }
                return visual;
            }


            


            // 这个类自带mouse和Touch两种MouseContainerVisual和TouchContainerVisualCacheList
            private ContainerVisual MouseContainerVisual { get; set; }
            private System.Collections.Generic.List<ContainerVisual> TouchContainerVisualCacheList { get; } = new System.Collections.Generic.List<ContainerVisual>();
            // 获取设置里面的值
            private HighlighterWritingModeSettings HighlighterWritingModeSettings => HighlighterWritingMode.HighlighterWritingModeSettings;
        }
    }
}
