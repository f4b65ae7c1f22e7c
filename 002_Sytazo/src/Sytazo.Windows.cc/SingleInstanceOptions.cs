/*
 * Options of SingleInstanceApp.
 */
using System;

namespace Sytazo.Windows
{
    /// <summary>
    /// How a later launch of a <see cref="SingleInstanceApp"/> treats the running process.
    /// </summary>
    [Flags]
    public enum SingleInstanceOptions
    {
        /// <summary>
        /// The later launch lets the running process bring its window to the front.
        /// </summary>
        None = 0,

        /// <summary>
        /// The later launch only hands over its command line and leaves the running process's windows
        /// where they are.
        /// </summary>
        NoPreviousProcess = 1,
    }
}
