/*
 * Stand-in for the Walterlv.Logger NuGet package, which the package registry here does not serve:
 * the logging interface the DesktopAnnotation app calls.
 */
using System;
using System.Runtime.CompilerServices;

namespace Walterlv.Logging
{
    /// <summary>
    /// Writes log entries.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs a message.
        /// </summary>
        void Message(string text, [CallerMemberName] string callerMemberName = null);

        /// <summary>
        /// Logs an error with its exception.
        /// </summary>
        void Error(Exception ex, string text, [CallerMemberName] string callerMemberName = null);
    }
}
