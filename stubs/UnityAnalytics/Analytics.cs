// Stand-in for Unity Analytics: a custom event is logged and answered Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0 }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string line = customEventName;
			if (eventData != null)
				foreach (KeyValuePair<string, object> p in eventData) line += " " + p.Key + "=" + p.Value;
			Debug.Log("Analytics: " + line);
			return AnalyticsResult.Ok;
		}
	}
}
