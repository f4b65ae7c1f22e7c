/*
 * The ink library's diagnostic log: errors and tagged debug lines written to the trace listeners.
 */
using System;
using System.Diagnostics;

namespace InkTracer
{
    /// <summary>
    /// 墨迹库的日志输出。
    /// </summary>
    public static class LogTracer
    {
        /// <summary>
        /// 记录错误信息。
        /// </summary>
        public static void Error(string message)
        {
            Trace.TraceError(message);
        }

        /// <summary>
        /// 记录异常。
        /// </summary>
        public static void Error(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }

        /// <summary>
        /// 记录带标签的调试信息。
        /// </summary>
        public static void Debug(string message, string tag)
        {
            Trace.WriteLine(message, tag);
        }
    }
}
