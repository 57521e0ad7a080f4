// Stand-in for UnityEngine.Debug: the log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        static void Write(string level, object message)
        {
            string line = level + (message == null ? "Null" : message.ToString());
            Engine.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            // The exception and where in the game it was thrown, as the console's first lines show it.
            string[] frames = (exception.StackTrace ?? "").Split('\n');
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + "\n" + string.Join("\n", frames, 0, System.Math.Min(3, frames.Length)).TrimEnd());
        }
    }
}
