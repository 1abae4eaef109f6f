/*
 * Static logger shared by the whole app. Each call tags the text with its priority and a timestamp
 * and appends it to a file. Non-Info entries also go to an optional delegate. SetPath and
 * SetLogDelegate set static state that every later call reads, and the short helpers just pick a
 * priority.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace MatrixRomUtils
{
    public enum LogType
    {
        Info,       // can be ignored
        Warn,
        Status,
        Error,
        ErrorHalt
    }

    public delegate void LogDelegate(string text, LogType priority);

    /// <summary>
    /// Static app/system log class
    /// </summary>
    public class AppLog
    {
        /// <summary>
        /// Relative default path, so the file lands in the process's current working directory
        /// until SetPath is called.
        /// </summary>
        private static string logpath = "log.txt";
        private static LogDelegate logDelegate = null;


        /// <summary>
        /// Deletes any existing file so each run starts with an empty log; a null or empty path
        /// turns logging off, because log returns early.
        /// </summary>
        public static void SetPath(string path)
        { 
            logpath = path;
            if (File.Exists(path))
                File.Delete(path);
        }

        public static void SetLogDelegate(LogDelegate log_delegate)
        {
            logDelegate = log_delegate;
        }

        /// <summary>
        /// Logs the specified Text to the log file and window
        /// </summary>
        /// <param name="text">Text to be logged</param>
        /// <param name="priority">Priority of the text(Info, Warning, Error)</param>
        public static void log(string text, LogType priority)
        {
            if (text == "")
                return;
            if (logpath == null || logpath == "")
                return;
            try
            {
                string output = "";
                switch (priority)
                {
                    case LogType.Info:
                        output += "[INFO]";
                        break;
                    case LogType.Warn:
                        output += "[WARN]";
                        break;
                    case LogType.Status:
                        output += "[STATUS]";
                        break;
                    case LogType.Error:
                        output += "[ERROR]";
                        break;
                    case LogType.ErrorHalt:
                        output += "[ERRORHALT]";
                        break;
                }

                // Gives lines like "[WARN][<long time>:<ms>]--->text"; milliseconds are not
                // zero-padded, so 5 ms prints as ":5".
                output += "[" + DateTime.Now.ToLongTimeString() + ":" + DateTime.Now.Millisecond + "]";
                output += "--->" + text;

                // write out

                StreamWriter sw = new StreamWriter(logpath, true, System.Text.Encoding.ASCII);
                sw.WriteLine(output);
                sw.Close();

                // The delegate gets the raw text without the prefix, and only after the file write
                // succeeded; if it throws, the catch below handles it.
                if(logDelegate != null && priority != LogType.Info)
                    logDelegate(text, priority);
                    
            }
            catch (Exception ex)
            {
                // Errors are shown in a modal box and never passed to the caller.
                MessageBox.Show("Log system error for log:" + text + " " + ex.Message, "Error",MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void log(string text)
        {
            log(text, LogType.Info);
        }

        public static void elog(string text)
        {
            log(text, LogType.Error);
        }
        public static void wlog(string text)
        {
            log(text, LogType.Warn);
        }
        public static void ilog(string text)
        {
            log(text);
        }
        public static void exlog(Exception ex)    
        {            
            elog(ex.Message + " " + ex.StackTrace);            
        }
    }
}
