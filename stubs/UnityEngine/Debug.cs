// Stand-in for the Unity engine's console: Debug.Log, Debug.LogError and Debug.unityLogger print
// one line each to standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ILogger has many more members, such as logEnabled and other Log overloads; this stub
    /// keeps only Log(tag, message).
    /// </summary>
    public interface ILogger
    {
        void Log(string tag, object message);
    }

    public static class Debug
    {
        static readonly object gate = new object();

        public static readonly ILogger unityLogger = new ConsoleLogger();

        public static void Log(object message)
        {
            Print(Convert.ToString(message));
        }

        public static void LogError(object message)
        {
            Print("[error] " + message);
        }

        static void Print(string line)
        {
            lock (gate)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        sealed class ConsoleLogger : ILogger
        {
            public void Log(string tag, object message)
            {
                Print(tag + ": " + message);
            }
        }
    }
}
