/*
 * Base for eraser hit testers that decide which parts of strokes and element geometries an eraser
 * covers. Subclasses supply the eraser's current bounds, a point test and optionally an eraser
 * geometry, and Move updates them as the eraser travels. The two EraseTest overloads then split
 * strokes or clip element geometry against that state.
 */
using Sytazo.Collections;
using Sytazo.Internal.Ink;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    internal abstract class ErasingTesterBase : IErasingTester
    {
        public (bool isErased, IEnumerable<Stroke> newStrokes) EraseTest(Stroke stroke)
        {
            // The default result is (false, null), used when testing is disabled or the stroke's
            // bounds miss the eraser entirely.
            if (!CheckCanEraseTest())
            {
                return default;
            }
            var strokeBounds = stroke.GetBounds();
            if (!strokeBounds.IntersectsWith(GetCurrentBounds()))
            {
                return default;
            }

            var sequence = StrokeNodeIterator.GetIterator(stroke, stroke.DrawingAttributes);
            var result = new List<Stroke>();
            List<StylusPoint> strokePoints = null;
            var erased = false;

            // Node i is paired with stylus point i; covered nodes cut the stroke, and each
            // uncovered run becomes a new stroke. With six points where nodes 2 and 3 are covered,
            // the result is two strokes made of points 0–1 and 4–5.
            for (var i = 0; i < sequence.Count; i++)
            {
                var strokeNode = sequence[i];
                var nodeBounds = strokeNode.GetBounds();
                if (CheckErased(nodeBounds))
                {
                    // 刚被擦除
                    if (strokePoints != null)
                    {
                        result.Add(
                            new Stroke(new StylusPointCollection(strokePoints), stroke.DrawingAttributes));
                        strokePoints = null;
                    }

                    erased = true;
                }
                else
                {
                    // 未擦除
                    if (strokePoints == null)
                    {
                        strokePoints = new List<StylusPoint>();
                    }

                    strokePoints.Add(stroke.StylusPoints[i]);
                }
            }

            if (erased)
            {
                // 有擦除的
                if (strokePoints != null)
                {
                    var drawingAttributes = stroke.DrawingAttributes.Clone();
                    result.Add(
                        new Stroke(new StylusPointCollection(strokePoints), drawingAttributes));
                    strokePoints = null;
                }

                // When nothing was covered, an empty sequence is returned and the caller keeps the
                // stroke; when everything was covered, the list is empty but isErased is true.
                return (true, result);
            }

            return (false, EmptyArray<Stroke>.Value);
        }

        public virtual (bool isErased, Geometry result) EraseTest(Geometry elementGeometry, Transform slideToElementTransform)
        {
            // Cloning keeps the shared eraser geometry's own Transform untouched while this copy
            // is moved into element space.
            var geometry = GetEraserGeometry().Clone();
            geometry.Transform = slideToElementTransform;
            var elementClip = Geometry.Combine(geometry, elementGeometry, GeometryCombineMode.Intersect, Transform.Identity);
            if (elementClip.IsEmpty())
            {
                return (false, null);
            }

            return (true, elementClip);
        }

        public abstract void Move(in EraserTouchEventArgs eraserTouchEventArgs);

        protected abstract bool CheckErasedPoint(Point point);

        /// <summary>
        /// With this default empty geometry, the element overload never reports an erase.
        /// </summary>
        protected virtual Geometry GetEraserGeometry() => Geometry.Empty;

        /// <summary>
        /// A node counts as erased when any corner of its bounding box lies inside the eraser.
        /// </summary>
        protected virtual bool CheckErased(Rect strokeNodeBounds)
            => CheckErasedPoint(strokeNodeBounds.TopLeft)
               || CheckErasedPoint(strokeNodeBounds.TopRight)
               || CheckErasedPoint(strokeNodeBounds.BottomLeft)
               || CheckErasedPoint(strokeNodeBounds.BottomRight);

        protected virtual bool CheckCanEraseTest() => true;
        protected abstract Rect GetCurrentBounds();
    }
}
