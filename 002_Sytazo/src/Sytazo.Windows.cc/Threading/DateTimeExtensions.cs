/*
 * Tells whether a moment lies within a time span before now.
 */
using System;

namespace Sytazo.Windows.Threading
{
    /// <summary>
    /// Time checks on <see cref="DateTime"/>.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Returns true when no more than <paramref name="milliseconds"/> have passed since
        /// <paramref name="time"/>.
        /// </summary>
        public static bool IsWithin(this DateTime time, double milliseconds)
        {
            return DateTime.Now - time <= TimeSpan.FromMilliseconds(milliseconds);
        }
    }
}
