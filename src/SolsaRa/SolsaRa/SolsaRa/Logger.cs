using System;
using System.Configuration;
using System.IO;

namespace SolsaRa
{
    public static class Logger
    {
        private static readonly object LogLock = new object();

        /// <summary>
        /// Appends the message, with date and time, to the log file named by the LogFilePath setting.
        /// </summary>
        public static void WriteLog(string message)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogFilePath"]);
            lock (LogLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
