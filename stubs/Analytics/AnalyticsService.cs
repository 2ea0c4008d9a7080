// Stands in for the analytics service (Google Analytics) that the game's GooglePlayAnalitics hands
// its events to. It sends nothing anywhere: it prints each event it is handed, one line an event,
// starting with "Analytics: ".
using System;

namespace Analytics
{
    public static class AnalyticsService
    {
        public static void StartSession()
        {
            Console.WriteLine("Analytics: session start");
        }

        public static void LogScreen(string screenName)
        {
            Console.WriteLine("Analytics: screen " + screenName);
        }

        public static void LogEvent(string category, string action, string label, long value)
        {
            Console.WriteLine("Analytics: event " + category + " " + action + " " + label + " " + value);
        }

        /// <summary>
        /// A description of several lines (a stack trace) is printed on one, its lines joined by " | ".
        /// </summary>
        public static void LogException(string description)
        {
            Console.WriteLine("Analytics: exception " + description.Trim().Replace("\r", "").Replace("\n", " | "));
        }
    }
}
