// Stands in for the ELVOFEN analytics transport: the events it is given are kept in order and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVOFEN
{
	public class AnalyticsEvent
	{
		public string Name;
		public Dictionary<string, string> Data;
	}

	public static class Analytics
	{
		public static readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

		public static void Track(string name, Dictionary<string, string> data)
		{
			Events.Add(new AnalyticsEvent { Name = name, Data = data });
			Console.WriteLine("ELVOFEN: " + name + ": " + string.Join(", ", data.Select(x => x.Key + "=" + x.Value).ToArray()));
		}
	}
}
