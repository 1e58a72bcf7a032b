// Headless stand-in for the Unity engine: UnityEngine.Debug.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(_text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + _text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + _text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>
        /// Prints only the first stack frame, where Unity logs the whole trace; an exception that
        /// was never thrown has no trace and prints no frame.
        /// </summary>
        public static void LogException(Exception exception)
        {
            string where = "";
            if (exception.StackTrace != null)
            {
                string[] frames = exception.StackTrace.Split('\n');
                where = " (" + frames[0].Trim() + ")";
            }
            Console.WriteLine("Error: " + exception.GetType().FullName + ": " + exception.Message + where);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        private static string _text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
