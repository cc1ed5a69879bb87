// Stand-in for GameAnalytics' event API: each event (name and values) is kept in a public list and logged.
using System.Collections.Generic;
using UnityEngine;

public static class Analytics
{
	public struct Event
	{
		public string name;
		public object[] values;
	}

	public static List<Event> events = new List<Event>();

	public static void NewEvent(string name, params object[] values)
	{
		Event e;
		e.name = name;
		e.values = values;
		events.Add(e);
		Debug.Log("Analytics: " + name + (values.Length > 0 ? " " + string.Join(", ", values) : ""));
	}
}
