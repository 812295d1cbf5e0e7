/*
 * Writes timestamped lines to one log file and drops messages below the configured Level. The four
 * public level methods all go through write. write filters first and formats the line outside the
 * lock. Then, under a per-instance lock, it creates any missing folder and appends the line, so
 * concurrent callers never interleave partial lines. Every failure, including I/O errors, is
 * swallowed.
 */
using System;
using System.IO;
using System.Text;

namespace Seal.Slogger
{
    public enum ELogLevel
    {
        DEBUG = 0,
        TRACE = 1,
        WARNING = 2,
        ERROR = 3,
        NONE = 4
    }

    /// <summary>
    /// Appends "time [LEVEL] message" lines to a file for messages at or above Level. Never throws.
    /// </summary>
    public class SscLogger
    {
        /// <summary>
        /// UTF-8 without a byte order mark, so the bytes written are only the text itself.
        /// </summary>
        static readonly Encoding utf8 = new UTF8Encoding(false);
        readonly object _lock = new object();

        public ELogLevel Level { get; set; }

        public string FilePath { get; private set; }

        public SscLogger(string log_file_path, ELogLevel level = ELogLevel.WARNING)
        {
            FilePath = log_file_path;
            Level = level;
        }

        public void debugLog(string msg)
        {
            write(ELogLevel.DEBUG, msg);
        }

        public void traceLog(string msg)
        {
            write(ELogLevel.TRACE, msg);
        }

        public void warningLog(string msg)
        {
            write(ELogLevel.WARNING, msg);
        }

        public void errorLog(string msg)
        {
            write(ELogLevel.ERROR, msg);
        }

        void write(ELogLevel level, string msg)
        {
            // Example: with Level WARNING, DEBUG (0) and TRACE (1) return here, while WARNING (2)
            // and ERROR (3) are written. Level NONE turns logging off entirely, and an empty
            // FilePath makes every call a no-op.
            if (level < Level || Level == ELogLevel.NONE || string.IsNullOrEmpty(FilePath))
            {
                return;
            }

            try
            {
                string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, msg, Environment.NewLine);
                // The lock belongs to this instance only, so two loggers pointed at the same file
                // do not serialise against each other.
                lock (_lock)
                {
                    string folder = Path.GetDirectoryName(FilePath);
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    File.AppendAllText(FilePath, line, utf8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
