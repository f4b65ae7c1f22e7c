/*
 * Does the drawing for one stroke on its container's dispatcher. InitStrokeTipBuilder runs once
 * per stroke: it gets a new tip builder, adds the tip visual to the container and then draws the
 * first packet. RenderPackets feeds each point to the builder; every finished segment it returns
 * becomes a StrokeVisual, which is added to the container and to StrokeVisualList and drawn.
 * Afterwards the tip is redrawn from the points still pending. Subclasses can supply their own
 * StrokeVisual type through CreateStrokeVisual.
 */
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Sytazo.Paint.Inks
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Media;
    using ComponentModel;
    using Visual_;

    public partial class DynamicRenderer
    {
        public class InkRenderer
        {
            /// <summary>
            /// 是否覆写此方法
            /// </summary>
            private readonly bool _shouldUseCustomStrokeVisualCreator;
            public InkRenderer()
            {
                // True for any subclass, even one that does not override CreateStrokeVisual; the
                // base class builds StrokeVisual directly and skips the virtual call.
                _shouldUseCustomStrokeVisualCreator = GetType() != typeof(InkRenderer);
            }

            /// <summary>
            /// 初始化笔迹风格生成器
            /// </summary>
            /// <param name="stylusPointCollectionInfo">记录新收集到的样本点的信息</param>
            public void InitStrokeTipBuilder(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                var strokeInfo = stylusPointCollectionInfo.StrokeInfo;
                var inkRenderInfo = strokeInfo.InkRenderInfo;

                // The renderer, through IInkStrokeTipBuilderBuilder, supplies a new builder, so
                // builder state is never shared between strokes.
                var strokeTipBuilder = inkRenderInfo.InkStrokeTipBuilderBuilder.GetInkStrokeTipBuilder();
                
                // Brush and attributes come from the StrokeInfo, as captured at Down, not from the
                // renderer's current settings.
                strokeTipBuilder.Brush = strokeInfo.FillSolidColorBrush;
                strokeTipBuilder.DrawingAttributes = strokeInfo.DrawingAttributes;

                inkRenderInfo.StrokeTipBuilder = strokeTipBuilder;

                var containerVisual = inkRenderInfo.ContainerVisual;
                // The tip visual is added before any segment, so segments added later sit above it
                // in the container's child order.
                var strokeTipVisual = inkRenderInfo.StrokeTipBuilder.CreateStroke();
                
                containerVisual.Children.Add(strokeTipVisual);
                
                inkRenderInfo.StrokeVisualList.StrokeTipVisual = strokeTipVisual;
                
                // The Down packet goes through the same path as later packets, so its points are
                // counted toward the first segment.
                RenderPackets(stylusPointCollectionInfo);
            }

            /// <summary>
            /// 执行绘图操作的主要方法
            /// </summary>
            /// <param name="stylusPointCollectionInfo">记录新收集到的样本点的信息</param>
            public void RenderPackets(StylusPointCollectionInfo stylusPointCollectionInfo)
            {

                var strokeInfo = stylusPointCollectionInfo.StrokeInfo;
                var inkRenderInfo = strokeInfo.InkRenderInfo;

                foreach (var stylusPoint in stylusPointCollectionInfo.StylusPoints)
                {
                    // Returns null until the builder has a full segment; for the hard pen that is
                    // every 8 points after the first 16.
                    var newStylusPointCollection = inkRenderInfo.StrokeTipBuilder.AddPoint(stylusPoint);

                    if (newStylusPointCollection != null)
                    {
                        Visual_.StrokeVisual strokeVisual;

                        if(_shouldUseCustomStrokeVisualCreator)
                        {
                            strokeVisual = CreateStrokeVisual(strokeInfo, newStylusPointCollection);
                        }
                        else
                        {
                            strokeVisual = new Visual_.StrokeVisual(strokeInfo.FillSolidColorBrush, strokeInfo.DrawingAttributes, newStylusPointCollection);
                        }

                        inkRenderInfo.ContainerVisual.Children.Add(strokeVisual);
                        inkRenderInfo.StrokeVisualList.AddLast(strokeVisual);

                        // Each segment is drawn once when created; only the tip is redrawn on
                        // later packets.
                        strokeVisual.Redraw();
                    }
                }

                // Runs even when no segment was produced, so the tip always shows the newest
                // pending points.
                inkRenderInfo.StrokeTipBuilder.Redraw();
            }

            /// <summary>
            /// 清除笔墨生成器中多余的笔画
            /// </summary>
            /// <param name="stylusPointCollectionInfo">记录新收集到的样本点的信息</param>
            public void CleanStrokeTipBuilder(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                // Currently the same as RenderPackets; it renders the given points and clears
                // nothing more.
                RenderPackets(stylusPointCollectionInfo);
            }

            /// <summary>
            /// 负责创建 <see cref="StrokeVisual"/> 实例，允许在派生类中替换为自定义的
            /// <see cref="StrokeVisual"/> 子类型
            /// </summary>
            /// <remarks>创建后，将会把这个这个实例添加到视觉树，以及添加到
            /// <see cref="InkRenderInfo.StrokeVisualList"/> 列表。</remarks>
            /// <param name="strokeInfo">笔划信息。</param>
            /// <param name="stylusPointCollection">完整的点集合。</param>
            protected virtual Visual_.StrokeVisual CreateStrokeVisual(StrokeInfo strokeInfo,
                StylusPointCollection stylusPointCollection)
            {
                return new Visual_.StrokeVisual(strokeInfo.FillSolidColorBrush, strokeInfo.DrawingAttributes,
                    stylusPointCollection);
            }
        }
    }
}
