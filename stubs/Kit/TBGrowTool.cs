// Stand-in for TBGrowTool (the maker's analytics kit): logs the events it is given, with the super properties.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TBGrowTool {
	static readonly Dictionary<string, object> superProperties = new Dictionary<string, object>();

	// What it was given, for the host to read: Init's token, distinct id and app name (null before Init),
	// and every tracked event, oldest first, with the properties it was sent with.
	public static string[] InitArguments;
	public static readonly List<KeyValuePair<string, Dictionary<string, object>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

	public static void Init(string mixpanelToken, string distinctId, string appName) {
		Debug.Log("TBGrowTool: Init token \"" + mixpanelToken + "\", distinct id \"" + distinctId + "\", app \"" + appName + "\"");
		InitArguments = new string[] { mixpanelToken, distinctId, appName };
	}

	// Sent with every event from now on; an event's own property of the same name wins.
	public static void RegisterSuperProperty(string name, string value) {
		superProperties[name] = value;
	}

	public static void TrackEvent(string eventName, Dictionary<string, object> properties) {
		Dictionary<string, object> all = new Dictionary<string, object>(superProperties);
		foreach (KeyValuePair<string, object> property in properties) {
			all[property.Key] = property.Value;
		}
		StringBuilder text = new StringBuilder("TBGrowTool: event \"" + eventName + "\" {");
		bool first = true;
		foreach (KeyValuePair<string, object> property in all) {
			text.Append(first ? "" : ", ").Append(property.Key).Append(": ").Append(property.Value);
			first = false;
		}
		Debug.Log(text.Append("}").ToString());
		TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, all));
	}
}
