/*
 * Immutable value describing one eraser touch contact: its id, position, size, rotation and the
 * slide's scale, with value equality over all eight fields.
 */
using System;
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public readonly struct EraserTouchEventArgs : IEquatable<EraserTouchEventArgs>
    {
        public EraserTouchEventArgs(int id, double x, double y, double width, double height, double rotation, double scaleX, double scaleY)
        {
            Id = id;
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Rotation = rotation;
            // The constructor's scaleX and scaleY are stored as SlideScaleX and SlideScaleY.
            SlideScaleX = scaleX;
            SlideScaleY = scaleY;
        }

        public int Id { get; }

        public double X { get; }

        public double Y { get; }

        public double Width { get; }

        public double Height { get; }

        public double Rotation { get; }

        public double SlideScaleX { get; }

        public double SlideScaleY { get; }

        public Point Position => new(X, Y);

        public Size Size => new(Width, Height);

        /// <summary>
        /// Rect treats X and Y as the top-left corner and ignores Rotation.
        /// </summary>
        public Rect Rect => new Rect(X, Y, Width, Height);

        #region 相等

        public bool Equals(EraserTouchEventArgs other)
        {
            // Doubles are compared with Equals, so two NaN values count as equal, unlike with ==.
            return
                Id == other.Id &&
                X.Equals(other.X) &&
                Y.Equals(other.Y) &&
                Width.Equals(other.Width) &&
                Height.Equals(other.Height) &&
                Rotation.Equals(other.Rotation) &&
                SlideScaleX.Equals(other.SlideScaleX) &&
                SlideScaleY.Equals(other.SlideScaleY);
        }

        public override bool Equals(object obj)
        {
            return obj is EraserTouchEventArgs other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines every field that Equals compares, using the multiplier 397; unchecked
                // lets the products wrap on overflow instead of throwing.
                return ((((((((Id * 397) ^ X.GetHashCode()) * 397 ^ Y.GetHashCode()) * 397 ^ Width.GetHashCode()) *
                            397 ^ Height.GetHashCode()) * 397 ^ Rotation.GetHashCode()) * 397 ^
                         SlideScaleX.GetHashCode()) * 397) ^ SlideScaleY.GetHashCode();
            }
        }

        #endregion
    }
}
