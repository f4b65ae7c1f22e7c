/*
 * Stand-in for the Walterlv.Logger NuGet package, which the package registry here does not serve:
 * a logger that appends timestamped Markdown entries to an info file and an error file, safely from
 * several threads.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Walterlv.Logging.Markdown
{
    /// <summary>
    /// Appends log entries to Markdown files: messages to the info file; errors, with the exception in
    /// a code block, to the error file and the info file.
    /// </summary>
    public class MarkdownLogger : ILogger
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private readonly object _lock = new object();
        private readonly FileInfo _infoLogFile;
        private readonly FileInfo _errorLogFile;
        private readonly string _lineEnd;

        /// <summary>
        /// Creates a logger that writes to the two files, ending each line with <paramref name="lineEnd"/>.
        /// </summary>
        public MarkdownLogger(FileInfo infoLogFile, FileInfo errorLogFile, string lineEnd)
        {
            _infoLogFile = infoLogFile;
            _errorLogFile = errorLogFile;
            _lineEnd = lineEnd;
        }

        /// <inheritdoc />
        public void Message(string text, [CallerMemberName] string callerMemberName = null)
        {
            Append(FormatLine(text, callerMemberName), _infoLogFile);
        }

        /// <inheritdoc />
        public void Error(Exception ex, string text, [CallerMemberName] string callerMemberName = null)
        {
            var entry = FormatLine(text, callerMemberName) + _lineEnd
                        + "```" + _lineEnd + ex + _lineEnd + "```" + _lineEnd + _lineEnd;
            Append(entry, _errorLogFile, _infoLogFile);
        }

        private string FormatLine(string text, string callerMemberName)
        {
            return $"- `{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}` **{callerMemberName}** {text}{_lineEnd}";
        }

        private void Append(string entry, params FileInfo[] files)
        {
            lock (_lock)
            {
                foreach (var file in files)
                {
                    File.AppendAllText(file.FullName, entry, Utf8);
                }
            }
        }
    }
}
