/*
 * GetCos returns Y over length and GetSin returns X over length; both are used to build offsets
 * perpendicular to a line.
 */
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    static class VectorExtensions
    {
        public static double GetCos(this Vector vector)
        {
            return vector.Y / vector.Length;
        }
        public static double GetSin(this Vector vector)
        {
            return vector.X / vector.Length;
        }
    }
}
