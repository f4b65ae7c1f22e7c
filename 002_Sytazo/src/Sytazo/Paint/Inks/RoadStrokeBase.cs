/*
 * Base for strokes drawn as a repeated pattern. Subclasses fill DrawActions, and DrawPoint calls
 * one action per point in turn, wrapping around at the end. CheckPoint filters points and treats a
 * PrePoint of negative infinity as the mark for no previous point, which restarts the pattern. The
 * pen and brush come from InitialDrawingAttributes, which gives both line ends square caps.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks
{
    public abstract class RoadStrokeBase : StrokeBase, IRoadStroke
    {
        /// <summary>
        /// Index of the next draw action; it stays between 0 and StepAmount - 1.
        /// </summary>
        private int _index;

        protected abstract void InitialDrawBehaviors();

        protected double Scale { get; set; } = 1;

        protected double RoadHeight { get; set; }

        protected Brush Brush { get; set; }

        protected Pen Pen { get; set; }

        protected Point PrePoint { get; set; }

        public double StepLength { get; protected set; }

        /// <inheritdoc />
        public int StepAmount
        {
            get
            {
                if (this.DrawActions == null)
                    return -1;
                return DrawActions.Count;
            }
        }

        /// <inheritdoc />
        public IList<Action<DrawingContext, Point>> DrawActions { get; set; }

        protected RoadStrokeBase([NotNull] StylusPointCollection stylusPoints, double scale) : base(stylusPoints)
        {
            if (scale <= 0.0f)
            {
                throw new ArgumentException($"{scale}必须为正");
            }
            Scale = scale;
        }

        /// <summary>
        /// Leaves Scale at its default of 1.
        /// </summary>
        protected RoadStrokeBase([NotNull] StylusPointCollection stylusPoints, [NotNull] DrawingAttributes drawingAttributes) : base(stylusPoints, drawingAttributes)
        {

        }

        protected virtual void InitialDrawingAttributes(Color color, double width)
        {
            Brush = new SolidColorBrush(color);
            Pen = new Pen(this.Brush, width)
            {
                StartLineCap = System.Windows.Media.PenLineCap.Square,
                EndLineCap = PenLineCap.Square
            };
        }



        protected bool CheckPoint(Point point)
        {
            if (point.X.Equals(Double.NegativeInfinity) || point.Y.Equals(Double.NegativeInfinity))
            {
                return false;
            }

            // When true is returned, PrePoint is left unchanged; moving it forward is up to the
            // caller. The reset only happens after PrePoint has been set to negative infinity,
            // since its default is (0,0).
            if (PrePoint.X.Equals(Double.NegativeInfinity) || PrePoint.Y.Equals(Double.NegativeInfinity))
            {
                PrePoint = point;
                _index = 0;
                return false;
            }

            return true;
        }

        protected void DrawPoint(DrawingContext drawingContext, Point pt)
        {
            if (DrawActions == null)
                throw new InvalidOperationException("必须先设置DrawActions才可以调用");
            // With three actions, successive points use actions 0, 1, 2, 0, 1 and so on; an empty
            // list throws ArgumentOutOfRangeException.
            DrawActions[_index](drawingContext, pt);
            EnsureIndex();
        }
        private void EnsureIndex()
        {
            this._index++;
            if (_index >= StepAmount)
            {
                _index = 0;
            }
        }
    }
}
