// Stand-in for UnityEngine.Debug and Application: the log goes to standard output, one line per message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Write("Exception: ", $"{exception.GetType().Name}: {exception.Message} {at}");
        }

        static void Write(string kind, object message) => Console.WriteLine(kind + (message ?? "Null").ToString().Replace("\n", " | "));
    }

    public static class Application
    {
        // Raised by Quit; the host ends the program.
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }
}
