// Stand-in for the engine's analytics: custom events are kept in a list for the run, not sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public class AnalyticsEventTracker : MonoBehaviour { }

    public static class Analytics
    {
        // Every custom event since the engine was reset, in order, with a copy of its data (empty when none was given).
        public static readonly List<(string name, Dictionary<string, object> data)> events = new List<(string name, Dictionary<string, object> data)>();

        static Analytics() { Engine.Resetting += events.Clear; }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add((customEventName, data));
        }
    }
}
