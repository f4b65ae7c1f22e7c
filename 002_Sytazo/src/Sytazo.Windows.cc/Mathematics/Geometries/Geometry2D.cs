/*
 * Bounds and centre of plane figures.
 */
using System.Collections.Generic;
using System.Windows;

namespace Sytazo.Windows.Mathematics.Geometries
{
    /// <summary>
    /// Plane geometry helpers.
    /// </summary>
    public static class Geometry2D
    {
        /// <summary>
        /// Returns the smallest rectangle holding every point; Rect.Empty when there are none.
        /// </summary>
        public static Rect UnionRect(IEnumerable<Point> points)
        {
            var rect = Rect.Empty;
            foreach (var point in points)
            {
                rect.Union(point);
            }

            return rect;
        }

        /// <summary>
        /// Returns the centre of the rectangle.
        /// </summary>
        public static Point Center(Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
    }
}
