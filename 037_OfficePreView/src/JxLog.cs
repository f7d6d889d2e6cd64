/*
 * Writes tagged log lines to the console in UTF-8, prefixing each message with a label chosen by
 * its level; debug messages are dropped before anything is printed.
 */
using System;
using System.Text;

namespace OfficePreView
{
    public class JxLog
    {
        public enum LogType
        {
            JX_FAIL,
            JX_WARING,
            JX_DEBUG,
            JX_LOG
        }
        public static void LogPrint(LogType type, string message)
        {
            if (type == LogType.JX_DEBUG)
                return;
            // The array is indexed by the enum's numeric value, so its order must match LogType:
            // JX_FAIL is 0 and gets "[jx fail]".
            string[] sub = { "[jx fail]", "[jx waring]", "[jx_debug]", "[jx_log]" };
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.WriteLine(sub[(int)type] + message);
        }
        /// <summary>
        /// For example, 3 of 10 prints "[jx_log]Convert Page:3/10".
        /// </summary>
        public static void LogProgress(int num, int all)
        {
            LogPrint(LogType.JX_LOG, string.Format("Convert Page:{0}/{1}", num, all));
        }
    }
}
