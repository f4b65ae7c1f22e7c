/*
 * Turns each finished stroke of the board-input hard-pen mode into a GeometryInk. The outline
 * comes from StrokeRenderer.CalcGeometryAndBounds over a StrokeNodeIterator of the stroke's points
 * and attributes, and a new solid brush in the stroke colour fills it.
 */
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Internal.Ink;
using Rect = System.Windows.Rect;

namespace Sytazo.Paint.Inks.Legacy
{
    public class GeometryInkHardPenWritingMode : HardPenInputFromBoardWritingMode
    {
        protected override Framework.Element StrokeSynchronizerToElement(
            InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var stylusPoints = synchronizer.StylusPointCollection;
            var drawingAttributes = synchronizer.DrawingAttributes;
            // The computed bounds are discarded; only the geometry is kept.
            StrokeRenderer.CalcGeometryAndBounds(StrokeNodeIterator.GetIterator(stylusPoints, drawingAttributes),
                drawingAttributes, false, out var geometry, out _);
            return new GeometryInk(geometry, new SolidColorBrush(drawingAttributes.Color));
        }
    }
}
