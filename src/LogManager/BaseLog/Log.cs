/*
 * Static logger that writes each message to standard error as one line: local timestamp, level,
 * message and, optionally, an exception. The four public methods differ only in the level label
 * they pass to Write.
 */
using System;

namespace LogManager.BaseLog
{
    /// <summary>
    /// Log of the setup's libraries: each call writes one line to standard error.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message, Exception ex = null) => Write("DEBUG", message, ex);

        public static void Info(string message, Exception ex = null) => Write("INFO", message, ex);

        public static void Error(string message, Exception ex = null) => Write("ERROR", message, ex);

        public static void Fatal(string message, Exception ex = null) => Write("FATAL", message, ex);

        private static void Write(string level, string message, Exception ex)
        {
            // Only the exception's type and message are appended, so the stack trace and inner
            // exceptions are dropped.
            string exception = ex == null ? string.Empty : $" {ex.GetType().FullName}: {ex.Message}";
            Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}{exception}");
        }
    }
}
