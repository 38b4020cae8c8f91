/*
 * Writes timestamped log4net entries to a per-day file under a relative Logs folder, through two
 * static SaveLog overloads. Each call goes through a lazily created single instance, which builds
 * today's file path, points log4net at it, writes one entry and then resets log4net's
 * configuration. The file path is handed to log4net through the global "filename" property before
 * the XML configuration is loaded, so the configuration is expected to reference that property.
 * The static LoggingActive flag can switch all writing off at run time.
 */
using System;
using log4net;
using System.IO;

namespace SerialPortSender.Utility
{
    public class Log
    {
        /// <summary>
        /// Backing field for Instance, created on first use and then kept for the life of the
        /// process.
        /// </summary>
        private static Log objLog = null;

        /// <summary>
        /// Checked both in SaveLog and again inside Write, so clearing it stops logging even for
        /// calls already past the first check.
        /// </summary>
        public static bool LoggingActive = true;

        private static Log Instance
        {
            get
            {
                if (objLog == null)
                {
                    objLog = new Log();
                }
                return objLog;
            }
        }

        public enum LogMessageType
        {
            Error,
            Debug,
            Info,
            Warn,
            Fatal
        }

        /// <summary>
        /// Logger named after this class, fetched once when the single instance is created and
        /// reused for every message.
        /// </summary>
        private ILog m_log = LogManager.GetLogger(typeof(Log));

        /// <summary>
        /// Does nothing for a null or empty name; otherwise the property must be set before
        /// Configure so the loaded appenders can resolve the file name. IO and access errors are
        /// rethrown as the same exception type with the original kept as inner exception.
        /// </summary>
        private void LogInit(string sFilename)
        {
            if (!string.IsNullOrEmpty(sFilename))
            {
                try
                {
                    log4net.GlobalContext.Properties["filename"] = sFilename;
                    log4net.Config.XmlConfigurator.Configure();
                }
                catch (IOException ex)
                {
                    throw new IOException("Web configuration file is not found", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new UnauthorizedAccessException("Access denied to access Web Configuration file", ex);
                }
            }
        }
        /// <summary>
        /// Writes the messages to the Log file.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="messageType"></param>
        private void Write(string message, LogMessageType messageType)
        {
            // An empty message skips the entry, but the configuration is still reset below.
            if (LoggingActive)
            {
                if (message != string.Empty)
                {
                    LogInit(GenerateExecutionLogFileName());
                    switch (messageType)
                    {
                        case LogMessageType.Error:
                            m_log.Error(message);
                            break;
                        case LogMessageType.Debug:
                            m_log.Debug(message);
                            break;
                        case LogMessageType.Info:
                            m_log.Info(message);
                            break;
                        case LogMessageType.Warn:
                            m_log.Warn(message);
                            break;
                        case LogMessageType.Fatal:
                            m_log.Fatal(message);
                            break;
                    }
                }
                // Undoes the configuration loaded by LogInit, so every message loads it again and
                // picks up the current day's file name.
                log4net.LogManager.ResetConfiguration();
            }
        }

        /// <summary>
        /// Writes the messages to the Log file.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        private void Write(string message, Exception ex)
        {
            if (LoggingActive && message != string.Empty)
            {
                LogInit(GenerateExecutionLogFileName());
                m_log.Error(message, ex);
                log4net.LogManager.ResetConfiguration();
            }
        }

        /// <summary>
        /// Builds the path relative to the process's current directory and makes sure both the
        /// folder and the file exist, so the same day's messages append to one file such as
        /// Logs\Log_yyyy-MM-dd.log.
        /// </summary>
        private string GenerateExecutionLogFileName()
        {
            string LogPath = @"Logs";
            if (!System.IO.Directory.Exists(LogPath))
            {
                System.IO.Directory.CreateDirectory(LogPath);
            }

            LogPath = System.IO.Path.Combine(LogPath, "Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            if (!System.IO.File.Exists(LogPath))
            {
                // Close releases the handle from File.Create at once, so log4net can open the file
                // afterwards.
                System.IO.File.Create(LogPath).Close();
            }
            return LogPath;
        }

        /// <summary>
        /// Insert the Log message to the file
        /// </summary>
        /// <param name="message"></param>
        /// <param name="methodName"></param>
        /// <param name="Type"></param>
        public static void SaveLog(string message, string methodName, LogMessageType Type)
        {
            if (LoggingActive)
            {
                // Prefixes the caller's method name in brackets, so "Started" from "Main" becomes
                // "[Main] Started".
                Instance.Write("[" + methodName + "] " + message, Type);
            }
        }

        /// <summary>
        /// Insert the Log message with its exception to the file
        /// </summary>
        /// <param name="message"></param>
        /// <param name="methodName"></param>
        /// <param name="ex"></param>
        public static void SaveLog(string message, string methodName, Exception ex)
        {
            if (LoggingActive)
            {
                // The exception is passed on with the message and logged at Error level.
                Instance.Write("[" + methodName + "] " + message, ex);
            }
        }
    }
}
