/*
 * Index search over sequences.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Linq
{
    /// <summary>
    /// Queries over <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the index of the first item that matches <paramref name="predicate"/>, or -1 when none
        /// does.
        /// </summary>
        public static int FirstIndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }
    }
}
