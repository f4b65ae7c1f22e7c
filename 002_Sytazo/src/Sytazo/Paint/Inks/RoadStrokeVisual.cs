/*
 * One segment of a live road stroke: the stroke is created on the first Add, later points are
 * appended to it, and Redraw re-renders it into this visual.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    public class RoadStrokeVisual : DrawingVisual
    {
        public Stroke Stroke;
        [NotNull] private readonly Type _type;
        [NotNull] private readonly double _scale;

        /// <summary>
        /// Zero until the first Add creates the stroke.
        /// </summary>
        public int PointCount => Stroke?.StylusPoints.Count ?? 0;

        public RoadStrokeVisual([NotNull] MagicStrokeInfo strokeInfo)
        {
            _type = strokeInfo.Type;
            _scale = strokeInfo.Scale;
        }

        public void Add([NotNull] StylusPoint point)
        {
            if (Stroke == null)
            {
                var pc = new StylusPointCollection {point};
                // Road stroke types are built with the scale; any other type gets only the points.
                if (typeof(RoadStrokeBase).IsAssignableFrom(_type))
                {
                    Stroke = (Stroke) Activator.CreateInstance(_type, pc, _scale);
                }
                else
                {
                    Stroke = (Stroke) Activator.CreateInstance(_type, pc);
                }
            }
            else
            {
                Stroke.StylusPoints.Add(point);
            }
        }

        /// <summary>
        /// Add must come first, since Stroke stays null until then.
        /// </summary>
        public void Redraw()
        {
            using (var drawingContext = RenderOpen())
            {
                Stroke.Draw(drawingContext);
            }
        }
    }
}
