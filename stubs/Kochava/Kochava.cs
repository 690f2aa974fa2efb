// Stands in for the Kochava attribution SDK: the events it is given are kept in order and printed.
using System;
using System.Collections.Generic;

public static class Kochava
{
	public static readonly List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();

	public static void FireEvent(string eventName, string eventData)
	{
		Events.Add(new KeyValuePair<string, string>(eventName, eventData));
		Console.WriteLine("Kochava: " + eventName + ": " + eventData);
	}
}
