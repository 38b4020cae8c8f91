/*
 * Tests Log.SaveLog by logging a fresh GUID as the message and reading it back from today's file
 * under Logs, which is named after the current date. The file is shared with other tests and
 * earlier runs, so each check looks for its own unique text with Contains instead of comparing the
 * whole file.
 */
using System;
using System.IO;
using SerialPortSender.Utility;
using Xunit;

namespace SerialPortSender.Utility.Tests
{
    /// <summary>
    /// Log's tests stay in one class: they share Log.LoggingActive.
    /// </summary>
    public class LogTests
    {
        private static string ReadTodaysLog()
        {
            return File.ReadAllText(Path.Combine("Logs", "Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
        }

        [Fact]
        public void SaveLogWritesMethodAndMessageAtTheGivenLevel()
        {
            string message = Guid.NewGuid().ToString();
            Log.SaveLog(message, "Upload", Log.LogMessageType.Warn);
            // The expected text shows the level padded to five characters ("WARN " plus a space)
            // before the bracketed method name.
            Assert.Contains("WARN  [Upload] " + message, ReadTodaysLog());
        }

        [Fact]
        public void SaveLogWritesNothingWhileLoggingIsInactive()
        {
            string message = Guid.NewGuid().ToString();
            Log.LoggingActive = false;
            try
            {
                Log.SaveLog(message, "Upload", Log.LogMessageType.Info);
            }
            finally
            {
                // Restored in finally because the flag is static, so later tests keep logging even
                // if SaveLog throws.
                Log.LoggingActive = true;
            }
            // Logging once while active makes sure today's file exists, so the read below cannot
            // fail for a missing file.
            Log.SaveLog("active again", "Upload", Log.LogMessageType.Info);
            Assert.DoesNotContain(message, ReadTodaysLog());
        }

        [Fact]
        public void SaveLogWritesAnExceptionAtErrorLevel()
        {
            string message = Guid.NewGuid().ToString();
            Log.SaveLog("send failed", "Upload", new InvalidOperationException(message));
            string log = ReadTodaysLog();
            // "ERROR" fills the five-character level field, so only one space follows it.
            Assert.Contains("ERROR [Upload] send failed", log);
            Assert.Contains(message, log);
        }
    }
}
