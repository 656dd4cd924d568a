using System;
using System.IO;

namespace pelreria.MyCommon
{
    public enum LogLevel
    {
        Error,
        Info,
    }

    /// <summary>
    /// Appends dated entries to log.txt in the program's folder. Callers on any thread share one
    /// lock, so entries never interleave.
    /// </summary>
    public static class ExceptionLogger
    {
        private static readonly object lockObj = new object();
        private static readonly string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");

        public static void Logging(LogLevel level, Exception ex, string message = "")
        {
            var entry = string.Format("{0:yyyy/MM/dd HH:mm:ss} [{1}] {2}{3}{4}{3}", DateTime.Now, level, message, Environment.NewLine, ex);
            lock (lockObj)
            {
                File.AppendAllText(logPath, entry);
            }
        }
    }
}
