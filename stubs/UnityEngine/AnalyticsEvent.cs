// Stand-in for the Unity Analytics service: prints each event and its data (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine($"[analytics] {customEventName} " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
    }
}
