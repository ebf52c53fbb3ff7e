/*
 * Appends one timestamped line per call to a daily file under Constants.LogPath, named by
 * Helpers.IsDaemon.
 */
using System;
using System.IO;

namespace eXplorer.Core
{
    public static class Logger
    {
        public static void Log(string message)
        {
            string logname = Helpers.IsDaemon
                ? "log_" + string.Format("{0:yyyy-MM-dd}", Utils.GetLocalDateTime(DateTime.Now)) + ".txt"
                : "clientlog_" + string.Format("{0:yyyy-MM-dd}", Utils.GetLocalDateTime(DateTime.Now)) + ".txt";
            // The file name date comes from Utils.GetLocalDateTime, but the line timestamp is raw
            // DateTime.Now.
            string logMessage = string.Format("{0} - {1}", DateTime.Now, message);

            File.AppendAllText(Path.Combine(Constants.LogPath, logname), logMessage + Environment.NewLine);
        }
    }
}
