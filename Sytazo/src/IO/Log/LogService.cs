using System;
using System.IO;

namespace Sytazo.IO.Log
{
    /// <summary>
    /// Appends timestamped entries to a daily log file under the user's application data. A
    /// failure to write is swallowed, so logging never breaks the caller.
    /// </summary>
    public static class LogService
    {
        private static readonly object WriteLock = new object();

        public static string LogFolder
        {
            // Built on every access.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sytazo", "Log"); }
        }

        public static void WriteError(Exception exception)
        {
            Write("ERROR", null, exception);
        }

        public static void WriteError(string message)
        {
            Write("ERROR", message, null);
        }

        public static void WriteError(string message, Exception exception)
        {
            Write("ERROR", message, exception);
        }

        public static void WriteFatal(string message, Exception exception)
        {
            Write("FATAL", message, exception);
        }

        private static void Write(string level, string message, Exception exception)
        {
            try
            {
                // One entry is time, level in brackets and message, with the exception text on its
                // own line when there is one.
                var text = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}{4}", DateTime.Now, level, message,
                    exception == null ? string.Empty : Environment.NewLine + exception, Environment.NewLine);
                // The lock keeps entries from threads of this process from mixing; other processes
                // are not covered.
                lock (WriteLock)
                {
                    Directory.CreateDirectory(LogFolder);
                    // The file is named by the local date. DateTime.Now is read again here, so an
                    // entry stamped just before midnight can land in the next day's file.
                    File.AppendAllText(Path.Combine(LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), text);
                }
            }
            catch (Exception)
            {
                // ignored: logging must not throw
            }
        }
    }
}
