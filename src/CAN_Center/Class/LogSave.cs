/*
 * Writes one line per call, prefixed with the local time to the millisecond, under a lock so that
 * concurrent callers do not interleave.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CAN_Center.Class
{
    /// <summary>
    /// Appends timestamped lines to log.txt beside the exe.
    /// </summary>
    public class LogSave
    {
        private readonly object locker = new object();

        public void SaveLog(string msg)
        {
            lock (locker)
            {
                try
                {
                    // On an IOException the line is dropped and the caller goes on.
                    File.AppendAllText(Application.StartupPath + "\\log.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + msg + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
