// Stands in for Sitecore: the log writes one line a message on standard output.
using System;

namespace Sitecore.Diagnostics
{
    public static class Log
    {
        public static void Info(string message, object owner) => Write("INFO", message, owner);

        public static void Error(string message, object owner) => Write("ERROR", message, owner);

        private static void Write(string level, string message, object owner) =>
            Console.WriteLine(level + " " + message + " (" + owner?.GetType().Name + ")");
    }
}
