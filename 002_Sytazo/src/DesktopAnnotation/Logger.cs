/*
 * Gives each run its own log folder under the local application data directory, named by start
 * time and process id. Info and error entries go to two Markdown files. InitLogger must be called
 * before Instance is used, and it starts a background cleanup of older run folders.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Walterlv.Logging;
using Walterlv.Logging.Markdown;

namespace DesktopAnnotation;

public static class Logger
{
    private static readonly string LogFileDirBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "Velsatec", "DesktopAnnotation", "Log"
    );

    public static ILogger Instance { get; private set; } = null!;

    public static void InitLogger()
    {
        // Folder names look like yyyyMMdd_HHmmss,<pid>, and CleanOldLog relies on the text before
        // the comma.
        var logDir = Path.Combine(LogFileDirBase, 
            $"{DateTime.Now:yyyyMMdd_HHmmss},{System.Diagnostics.Process.GetCurrentProcess().Id}"
        );
        Directory.CreateDirectory(logDir);

        Instance = new MarkdownLogger(
            new FileInfo(Path.Combine(logDir, "Info.md")),
            new FileInfo(Path.Combine(logDir, "Error.md")),
            "\n"
        );

        CleanOldLog();
    }

    /// <summary>
    /// Runs on the thread pool without being awaited. Folders whose name does not parse are kept,
    /// and errors on one folder are ignored.
    /// </summary>
    private static void CleanOldLog()
    {
        Task.Run(() =>
        {
            var logDirs = Directory.EnumerateDirectories(LogFileDirBase);
            var now = DateTime.Now;
            foreach (var logDir in logDirs)
            {
                try
                {
                    var dir = new DirectoryInfo(logDir);
                    if (DateTime.TryParseExact(dir.Name.Split(',')[0], "yyyyMMdd_HHmmss",
                        System.Globalization.CultureInfo.CurrentCulture,
                        System.Globalization.DateTimeStyles.None, out var time))
                    {
                        // Folders seven or more days old, measured against local time, are deleted
                        // along with their contents.
                        if (now - time >= TimeSpan.FromDays(7))
                        {
                            dir.Delete(true);
                        }
                    }
                }
                catch
                {
                    // ignored
                }
            }
        });
    }
}
