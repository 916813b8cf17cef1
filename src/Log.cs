using System;

namespace Norremex
{
    /// <summary>
    /// Kinds of log lines.
    /// </summary>
    public enum LogMsgType
    {
        Normal,
        Info,
        Report,
        Warning,
        Error,
        Exception,
        Outgoing,
    }

    /// <summary>
    /// Writes a message as one line to the console, with or without its time stamp.
    /// </summary>
    public static class Log
    {
        public static void ToConsole(LogMsgType type, string msg)
        {
            ToConsole(type, msg, true);
        }

        public static void ToConsole(LogMsgType type, string msg, bool showTime)
        {
            string time = showTime ? DateTime.Now.ToString("HH:mm:ss.fff ") : "";
            Console.WriteLine(time + "[" + type + "] " + msg);
        }
    }
}
