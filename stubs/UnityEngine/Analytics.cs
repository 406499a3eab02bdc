// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent anywhere; each event is
// kept in memory in Analytics.SentEvents so that a test can read what the code reported.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
        NotInitialized = 1,
        AnalyticsDisabled = 2,
        TooManyItems = 3,
        SizeLimitReached = 4,
        TooManyRequests = 5,
        InvalidData = 6,
        UnsupportedPlatform = 7
    }

    public static class Analytics
    {
        public class SentEvent
        {
            public string name;
            public Dictionary<string, object> data;
        }

        // Stand-in record of the events given, oldest first.
        public static readonly List<SentEvent> SentEvents = new List<SentEvent>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            SentEvents.Add(new SentEvent { name = customEventName, data = copy });
            return AnalyticsResult.Ok;
        }

        // Recorded as the event "transaction" with productId, amount and currency.
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            var data = new Dictionary<string, object>
            {
                { "productId", productId },
                { "amount", amount },
                { "currency", currency }
            };
            SentEvents.Add(new SentEvent { name = "transaction", data = data });
            return AnalyticsResult.Ok;
        }
    }
}
