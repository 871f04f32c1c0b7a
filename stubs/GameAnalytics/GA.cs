// Stand-in for the GameAnalytics SDK (GA.API.Design / GA.API.Business and GAConnect), the
// tracker stand-in: it sends nothing; each event is kept in GA.Events and written to the log.
using System.Collections.Generic;
using UnityEngine;

public class GAEvent {
	public string kind, name, currency;
	public float value;
	public override string ToString() { return kind + " " + name + (currency != null ? " " + currency : "") + " " + value; }
}

public static class GA {
	/// <summary>Every event the game sent, in order.</summary>
	public static readonly List<GAEvent> Events = new List<GAEvent>();

	internal static void Record(string kind, string name, string currency, float value) {
		GAEvent e = new GAEvent { kind = kind, name = name, currency = currency, value = value };
		Events.Add(e);
		Debug.Log("[GA] " + e);
	}

	public static class API {
		public static class Design {
			public static void NewEvent(string eventName, float eventValue) { Record("Design", eventName, null, eventValue); }
		}
		public static class Business {
			public static void NewEvent(string eventName, string currency, int amount) { Record("Business", eventName, currency, amount); }
		}
	}
}

public static class GAConnect {
	public static string gameName, trackingId;
	public static bool initialized;

	public static void init(string name, string id) {
		gameName = name;
		trackingId = id;
		initialized = true;
		Debug.Log("[GA] init " + name + " " + id);
	}
}
