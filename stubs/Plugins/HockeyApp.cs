// Stand-in for the HockeyApp metrics service: it prints each event it would report.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HockeyApp
{
    public static class MetricsManager
    {
        public static void TrackEvent(string eventName, Dictionary<string, string> properties, Dictionary<string, double> metrics)
        {
            var values = properties.Select(p => p.Key + "=" + p.Value).Concat(metrics.Select(m => m.Key + "=" + m.Value));
            Console.WriteLine("Event: " + eventName + "; " + string.Join("; ", values));
        }
    }
}
