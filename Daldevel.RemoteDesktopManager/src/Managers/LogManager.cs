/*
 * Appends timestamped entries to a debug log file under the application's data folder. Plain
 * messages are filtered against the DebugLevel threshold, while the exception overloads and
 * LogSilentError always write. Every path builds its text first and then goes through Write, which
 * makes sure the folder exists and appends one entry per call.
 */
using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the debug log (Logs/Debug.log in the data folder).
    /// </summary>
    public static partial class LogManager
    {
        /// <summary>
        /// Lines above this level are not written.
        /// </summary>
        public static DebugLevel DebugLevel { get; set; } = DebugLevel.Medium;

        public static void LogDebug(string message, DebugLevel level = DebugLevel.Low, bool showStackTrace = false)
        {
            // A message is dropped only when its level compares greater than the threshold, so a
            // message at exactly the threshold level is written.
            if (level > DebugLevel)
                return;

            // Environment.StackTrace is the current call stack taken here, so it shows the path to
            // LogDebug, not an exception's stack.
            Write(showStackTrace ? message + Environment.NewLine + Environment.StackTrace : message);
        }

        public static void LogDebug(Exception e, bool showStackTrace = true, bool includeInner = false)
        {
            Write(Describe(e, showStackTrace, includeInner));
        }

        /// <summary>
        /// Logs an error the user is not told of.
        /// </summary>
        public static void LogSilentError(Exception e, bool includeInner = false)
        {
            Write("Error: " + Describe(e, true, includeInner));
        }

        private static string Describe(Exception e, bool showStackTrace, bool includeInner)
        {
            string text = e.GetType().Name + ": " + e.Message + (showStackTrace ? Environment.NewLine + e.StackTrace : string.Empty);
            // Recurses into InnerException with includeInner forced to true, so the whole chain is
            // appended, outermost first, each exception starting on a new line.
            return includeInner && e.InnerException != null ? text + Environment.NewLine + Describe(e.InnerException, showStackTrace, true) : text;
        }

        private static void Write(string text)
        {
            // The path is rebuilt on each call, so a change to ApplicationManager.DataFolder
            // applies from the next entry onward.
            string path = Path.Combine(ApplicationManager.DataFolder, "Logs", "Debug.log");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Local time in the sortable "s" format prefixes the text once, so a multi-line entry
            // such as one with a stack trace carries its timestamp on the first line only.
            File.AppendAllText(path, DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
        }
    }
}
