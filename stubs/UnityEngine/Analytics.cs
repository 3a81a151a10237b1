// Stand-in for Unity's engine (UnityEngine.Analytics): events are logged through Engine.log.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

	public static class Analytics
	{
		/// <summary>
		/// Only logs and returns Ok; Unity's sends the event to its analytics service.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string s = "Analytics " + customEventName;
			if (eventData != null) foreach (KeyValuePair<string, object> kv in eventData) s += " " + kv.Key + "=" + kv.Value;
			Engine.Log(s);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Engine.Log("Analytics Transaction " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}
