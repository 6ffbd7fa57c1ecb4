// Stand-in for TBGrowTool (the maker's analytics kit): logs the events it is given, with the super properties.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TBGrowTool {
	static readonly Dictionary<string, object> superProperties = new Dictionary<string, object>();

	public static void Init(string mixpanelToken, string distinctId, string appName) {
		Debug.Log("TBGrowTool: Init token \"" + mixpanelToken + "\", distinct id \"" + distinctId + "\", app \"" + appName + "\"");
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
	}
}
