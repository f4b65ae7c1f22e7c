/*
 * Defines the contract for building a stroke's tip. A builder receives points one at a time
 * through AddPoint, returns a segment whenever one is complete, and exposes the unfinished points
 * through StrokeTipCollection. It owns the StrokeTipVisual made by CreateStroke and repaints it in
 * Redraw. DynamicRenderer implements IInkStrokeTipBuilderBuilder to hand each stroke a fresh
 * builder.
 */
using System;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Paint.Inks.Visual_;

namespace Sytazo.Paint.Inks
{
    public partial class DynamicRenderer
    {
        [Obsolete("此接口毫无作用，请不要再次使用")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public interface IInkStrokeTipBuilder
        {
            [Obsolete("此方法毫无作用，请不要再次使用")]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            DrawingVisual GetBuildingStroke();
        }

        public interface IInkStrokeTipBuilderBuilder
        {
            InkStrokeTipBuilder GetInkStrokeTipBuilder();
        }
        public abstract class InkStrokeTipBuilder : IInkStrokeTipBuilder
        {
            public const int RearPointCount = 8;

            [Obsolete("此方法毫无作用，请不要再次使用")]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            public DrawingVisual GetBuildingStroke()
            {
                return BuildingStroke;
            }

            /// <summary>
            /// Must be called before Redraw, since Redraw uses BuildingStroke without a null check;
            /// Brush and DrawingAttributes should be set first, because they are read here.
            /// </summary>
            public virtual DrawingVisual CreateStroke()
            {
                BuildingStroke = new StrokeTipVisual(Brush, DrawingAttributes);
                return BuildingStroke;
            }

            protected StrokeTipVisual BuildingStroke { get; set; } = null;

            /// <summary>
            /// Implementations return null when no segment is complete yet, and otherwise the
            /// points to draw as a finished segment.
            /// </summary>
            public abstract StylusPointCollection AddPoint(StylusPoint stylusPoint);

            public virtual void Redraw()
            {
                BuildingStroke.Redraw(StrokeTipCollection);
            }

            public abstract StylusPointCollection StrokeTipCollection { get; }
            public DrawingAttributes DrawingAttributes { get; set; }

            public SolidColorBrush Brush { get; set; }
        }
    }
}
