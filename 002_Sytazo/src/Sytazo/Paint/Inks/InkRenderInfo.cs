/*
 * Holds what one stroke needs in order to draw: the container visual it draws into, that
 * container's dispatcher, the object that supplies its tip builder, the builder itself and the
 * list of finished segment visuals. DynamicRenderer creates one per stroke, and InkRenderer fills
 * in StrokeTipBuilder and the list while drawing.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks
{
    public partial class DynamicRenderer
    {
        /// <summary>
        /// 该类记录了一些笔墨类进行绘图的元素
        /// </summary>
        public class InkRenderInfo
        {
            [NotNull]
            public StrokeVisualList StrokeVisualList { get; } = new StrokeVisualList();

            public InkRenderInfo([NotNull] IInkStrokeTipBuilderBuilder inkStrokeTipBuilderBuilder,
                [NotNull] ContainerVisual containerVisual)
            {
                InkStrokeTipBuilderBuilder = inkStrokeTipBuilderBuilder ??
                                             throw new ArgumentNullException(nameof(inkStrokeTipBuilderBuilder));
                ContainerVisual = containerVisual ?? throw new ArgumentNullException(nameof(containerVisual));
                // Taken from the container, so DynamicRenderer.Run posts drawing to the thread
                // that owns this visual tree.
                Dispatcher = containerVisual.Dispatcher;
            }

            /// <summary>
            /// 指定这个笔墨类进行绘制的容器
            /// </summary>
            [NotNull]
            public ContainerVisual ContainerVisual { get; }

            private InkStrokeTipBuilder _strokeTipBuilder;

            /// <summary>
            /// 笔迹风格生成器
            /// </summary>
            [CanBeNull]
            public InkStrokeTipBuilder StrokeTipBuilder
            {
                get { return _strokeTipBuilder; }
                // Null until InkRenderer.InitStrokeTipBuilder assigns it; RenderPackets requires
                // it to be set.
                set { _strokeTipBuilder = value; }
            }

            /// <summary>
            /// 笔迹风格生成器的生成器
            /// </summary>
            [NotNull]
            public IInkStrokeTipBuilderBuilder InkStrokeTipBuilderBuilder { get;  }

            [NotNull]
            public Dispatcher Dispatcher { get; set; }
        }
    }
}
