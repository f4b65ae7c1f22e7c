/*
 * Renderer that runs each batch of live stylus points through the board transform before the base
 * renderer draws them. OnDown, OnMove and OnUp all go through CollectPoints, which maps the points
 * with TransformFromBoard and then with its inverse. The points therefore reach the base class in
 * their incoming coordinates, up to rounding.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Sytazo.Paint.Inks {
    /// <summary>
    /// 给硬笔白板用的渲染器。
    /// </summary>
    public class HardPenBoardDynamicRenderer : DynamicRenderer {

        public HardPenBoardDynamicRenderer(InkCanvas inkCanvas) : base(inkCanvas) {
        }

        /// <summary>
        /// 从白板坐标空间转换到 InkCanvas 坐标空间的变换。
        /// </summary>
        /// <remarks>
        /// 看起来像从白板变到视口，实则是从白板变到 InkCanvas，所以理论上与适配白板的 Viewbox 无关。
        /// </remarks>
        public Matrix TransformFromBoard { get; set; }

        /// <summary>
        /// The points are changed in place before the base call, so base.OnDown sees the result of
        /// CollectPoints.
        /// </summary>
        protected override void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo) {
            CollectPoints(stylusPointCollectionInfo.StylusPoints);

            base.OnDown(stylusPointCollectionInfo);
        }

        protected override void OnMove(StylusPointCollectionInfo stylusPointCollectionInfo) {
            CollectPoints(stylusPointCollectionInfo.StylusPoints);

            base.OnMove(stylusPointCollectionInfo);
        }

        protected override void OnUp(StylusPointCollectionInfo stylusPointCollectionInfo) {
            CollectPoints(stylusPointCollectionInfo.StylusPoints);

            base.OnUp(stylusPointCollectionInfo);
        }

        private void CollectPoints(StylusPointCollection stylusPoints) {
            TransformPoints(stylusPoints, TransformFromBoard);

            var inverseMatrix = TransformFromBoard;

            // Invert changes only the local copy, so TransformFromBoard is left as it is. A matrix
            // with zero determinant, such as a scale of 0, makes Invert throw.
            inverseMatrix.Invert();

            TransformPoints(stylusPoints, inverseMatrix);
        }

        private void TransformPoints(StylusPointCollection points, Matrix matrix) {
            for (var i = 0; i < points.Count; i++) {
                var stylusPoint = points[i];
                var position = stylusPoint.ToPoint();

                position = matrix.Transform(position);

                stylusPoint.X = position.X;
                stylusPoint.Y = position.Y;

                // Each point is copied out, changed and stored back at the same index. Without
                // this write the collection keeps the old position.
                points[i] = stylusPoint;
            }
        }
    }
}
