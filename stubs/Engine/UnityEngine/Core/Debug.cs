// Stand-in for Unity's Debug: log lines written to standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes each log line to standard output under a lock, with a warning or error prefix, and
    /// counts errors and exceptions in ErrorCount.
    /// </summary>
    public static class Debug
    {
        private static readonly object _lock = new object();

        /// <summary>Errors and exceptions logged since the last Host.Reset.</summary>
        internal static int ErrorCount;

        private static void CountError() => System.Threading.Interlocked.Increment(ref ErrorCount);

        public static bool isDebugBuild => true;

        public static void Log(object message) => Write("", message);

        /// <summary>
        /// The context is ignored here, unlike Unity, which links the message to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);

        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogWarning(object message, Object context) => Write("Warning: ", message);

        public static void LogError(object message)
        {
            CountError();
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception)
        {
            CountError();
            Write("Exception: ", exception);
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                LogError("Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                LogError("Assertion failed: " + message);
            }
        }

        private static void Write(string prefix, object message)
        {
            string text = message is Object o && !Object.IsAlive(o) ? "null" : message?.ToString() ?? "Null";
            lock (_lock)
            {
                Console.Out.WriteLine(prefix + text);
                Console.Out.Flush();
            }
        }
    }
}
