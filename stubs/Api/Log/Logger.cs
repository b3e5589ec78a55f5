// Stand-in for the review server client library's logger (RalneRex.Collaborator.Api.Log): writes
// the enabled message levels to a log file and to Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RalneRex.Collaborator.Api.Log
{
    /// <summary>
    /// Message levels; each level has two spellings.
    /// </summary>
    public enum LogMessageType
    {
        Debug = 0,
        DEBUG = Debug,
        Information = 1,
        INFO = Information,
        Warning = 2,
        WARNING = Warning,
        Error = 3,
        ERROR = Error,
        Exception = 4,
        EXCEPTION = Exception
    }

    public interface ILogger
    {
        /// <summary>
        /// When set, errors met by the services are reported through ShowError.
        /// </summary>
        bool IsShowErrorMessage { get; set; }

        void LogDebugMessage(string message);

        void LogInfoMessage(string message);

        void LogWarningMessage(string message);

        void LogError(string message);

        void LogException(Exception exception);

        void ShowError(string message);
    }

    public class Logger : ILogger
    {
        private static readonly object _sync = new object();
        private static readonly HashSet<LogMessageType> _enabledTypes =
            new HashSet<LogMessageType> { LogMessageType.Warning, LogMessageType.Error, LogMessageType.Exception };
        private static readonly string _logFilePath =
            Path.Combine(Path.GetTempPath(), "RalneRex", "Collaborator", "collaborator.log");

        private readonly string _source;

        public Logger(Type type)
        {
            _source = type == null ? string.Empty : type.FullName;
        }

        public static void EnableLoggerType(bool enable, LogMessageType type)
        {
            lock (_sync)
            {
                if (enable)
                {
                    _enabledTypes.Add(type);
                }
                else
                {
                    _enabledTypes.Remove(type);
                }
            }
        }

        public static bool IsDebugLoggerEnabled
        {
            get { return IsEnabled(LogMessageType.Debug); }
        }

        public bool IsShowErrorMessage { get; set; }

        public void LogDebugMessage(string message)
        {
            Write(LogMessageType.Debug, message, false);
        }

        public void LogInfoMessage(string message)
        {
            Write(LogMessageType.Information, message, false);
        }

        public void LogWarningMessage(string message)
        {
            Write(LogMessageType.Warning, message, false);
        }

        public void LogError(string message)
        {
            Write(LogMessageType.Error, message, false);
        }

        public void LogException(Exception exception)
        {
            Write(LogMessageType.Exception, exception == null ? string.Empty : exception.ToString(), false);
        }

        /// <summary>
        /// There is no window to show the error in, so it is written whatever levels are enabled.
        /// </summary>
        public void ShowError(string message)
        {
            Write(LogMessageType.Error, message, true);
        }

        private static bool IsEnabled(LogMessageType type)
        {
            lock (_sync)
            {
                return _enabledTypes.Contains(type);
            }
        }

        private void Write(LogMessageType type, string message, bool always)
        {
            if (!always && !IsEnabled(type))
            {
                return;
            }
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}",
                DateTime.Now, type.ToString().ToUpperInvariant(), _source, message);
            lock (_sync)
            {
                Trace.WriteLine(line);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_logFilePath));
                    File.AppendAllText(_logFilePath, line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // A log file that cannot be written must not break the caller; Trace has it.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
