/*
 * The command line a later launch of a SingleInstanceApp handed over.
 */
using System;

namespace Sytazo.Windows
{
    /// <summary>
    /// Data of <see cref="SingleInstanceApp.OtherInstanceStartedUp"/>.
    /// </summary>
    public class OtherInstanceStartedUpEventArgs : EventArgs
    {
        internal OtherInstanceStartedUpEventArgs(string[] commandLineArgs)
        {
            CommandLineArgs = commandLineArgs;
        }

        /// <summary>
        /// Gets the later process's Environment.GetCommandLineArgs(), its program path first.
        /// </summary>
        public string[] CommandLineArgs { get; }
    }
}
