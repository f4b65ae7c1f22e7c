/*
 * A DrawingVisual that owns one growing Stroke. Add creates the stroke on the first point using
 * the visual's attributes and appends to it afterwards, and Redraw re-renders the whole stroke.
 * SyncPoints overwrites its last points with points taken from another stroke.
 */
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    ///  渲染笔画
    /// </summary>
    public class StrokeVisual : DrawingVisual
    {
        private readonly DrawingAttributes _drawingAttributes;

        public StrokeVisual()
        {
            this._drawingAttributes = new DrawingAttributes();
        }

        public StrokeVisual(DrawingAttributes drawingAttributes)
        {
            this._drawingAttributes = drawingAttributes;
        }

        /// <summary>
        ///  包含的点数
        /// </summary>
        public int PointCount => this.Stroke?.StylusPoints.Count ?? 0;

        /// <summary>
        /// 笔画
        /// </summary>
        public Stroke Stroke { get; set; }

        /// <summary>
        /// 添加一点
        /// </summary>
        /// <param name="point">该点</param>
        public void Add(StylusPoint point)
        {
            if (this.Stroke == null)
            {
                var stylusPointCollection = new StylusPointCollection { point };
                this.Stroke = new Stroke(stylusPointCollection)
                {
                    DrawingAttributes = this._drawingAttributes
                };
                return;
            }
            this.Stroke.StylusPoints.Add(point);
        }

        /// <summary>
        /// 与给定笔画的依次同步
        /// </summary>
        /// <param name="stroke">给定笔画</param>
        /// <param name="count">要同步的点数</param>
        /// <param name="offset">如果给定的笔画点数大于要同步的数量时，向前偏移*点数</param>
        public void SyncPoints(Stroke stroke, int count, int offset)
        {
            // Copies backwards from the end. With count 3 and offset 2, a 5-point stroke here and
            // a 10-point source give this[4]=source[7], this[3]=source[6] and this[2]=source[5].
            // The loop stops early when either stroke runs out of points, and Stroke must already
            // exist.
            for (var i = 1; i <= count && this.Stroke.StylusPoints.Count - i >= 0 && stroke.StylusPoints.Count - i - offset >= 0; i++)
            {
                this.Stroke.StylusPoints[this.Stroke.StylusPoints.Count - i] =
                    stroke.StylusPoints[stroke.StylusPoints.Count - i - offset];
            }
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void Redraw()
        {
            // Stroke must already be set, which means Add has been called at least once.
            using (var drawingContext = this.RenderOpen())
                this.Stroke.Draw(drawingContext);
        }
    }
}
