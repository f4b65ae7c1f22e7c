/*
 * Comparison of points up to a tolerance.
 */
using System;
using System.Windows;

namespace Sytazo.Windows.Mathematics
{
    /// <summary>
    /// Equality up to a tolerance.
    /// </summary>
    public static class Nearly
    {
        /// <summary>
        /// Returns true when the points differ by no more than <paramref name="epsilon"/> on each axis.
        /// </summary>
        public static bool Equals(Point a, Point b, double epsilon)
        {
            return Math.Abs(a.X - b.X) <= epsilon && Math.Abs(a.Y - b.Y) <= epsilon;
        }
    }
}
