/*
 * Dynamic renderer for the hard-pen mode. When ink goes to the board, each batch of down, move and
 * up points passes through CollectPoints before the base renderer handles it; in slide mode the
 * points go to the base renderer untouched. CollectPoints rewrites the points in place, first with
 * TransformFromBoard and then with its inverse. HardPenWritingMode2 sets TransformFromBoard
 * whenever the board's content moves.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HardPenSlideWritingMode_
{
    [Obsolete("这个类还没实现完成，暂时放在这里")]
    public class HardPenDynamicRenderer : DynamicRenderer
    {
        public HardPenDynamicRenderer(InkCanvas inkCanvas, bool isInkInBoard) : base(inkCanvas)
        {
            IsInkInBoard = isInkInBoard;
        }

        public bool IsInkInBoard { get; }

        /// <summary>
        /// A default Matrix is the identity until the writing mode assigns one.
        /// </summary>
        public Matrix TransformFromBoard { get; set; }

        protected override void OnDown(DynamicRenderer.StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            if (IsInkInBoard)
            {
                CollectPoints(stylusPointCollectionInfo.StylusPoints);
            }

            base.OnDown(stylusPointCollectionInfo);
        }

        protected override void OnMove(DynamicRenderer.StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            if (IsInkInBoard)
            {
                CollectPoints(stylusPointCollectionInfo.StylusPoints);
            }

            base.OnMove(stylusPointCollectionInfo);
        }

        protected override void OnUp(DynamicRenderer.StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            if (IsInkInBoard)
            {
                CollectPoints(stylusPointCollectionInfo.StylusPoints);
            }

            base.OnUp(stylusPointCollectionInfo);
        }

        private void CollectPoints(StylusPointCollection points)
        {
            TransformPoints(points, TransformFromBoard);

            // Matrix is a struct, so inverting this copy leaves TransformFromBoard unchanged;
            // Invert throws if the matrix has no inverse.
            var matrix = TransformFromBoard;
            matrix.Invert();

            TransformPoints(points, matrix);
        }

        /// <summary>
        /// StylusPoint is a struct, so each point is copied, given new X and Y and stored back at
        /// its index, which keeps its other stylus data.
        /// </summary>
        private void TransformPoints(StylusPointCollection points, Matrix matrix)
        {
            for (var i = 0; i < points.Count; i++)
            {
                var stylusPoint = points[i];
                var point = stylusPoint.ToPoint();
                point = matrix.Transform(point);
                stylusPoint.X = point.X;
                stylusPoint.Y = point.Y;
                points[i] = stylusPoint;
            }
        }
    }
}
