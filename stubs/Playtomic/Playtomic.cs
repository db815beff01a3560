// Stand-in for the Playtomic analytics client: metric calls are kept in memory for the host, nothing goes on the network.
using System.Collections.Generic;

public static class Playtomic
{
	public static int Id;
	public static string Guid;
	public static string Key;

	/// <summary>One logged call.</summary>
	public class Event
	{
		/// <summary>"View", "Play", "CustomMetric", "LevelCounterMetric", "LevelAverageMetric" or "Heatmap".</summary>
		public string kind;
		/// <summary>The metric's name; null for View and Play.</summary>
		public string name;
		/// <summary>The custom metric's group, the level's name, or the heatmap's map.</summary>
		public string group;
		/// <summary>CustomMetric: the unique flag (bool); LevelAverageMetric: the value (float); Heatmap: the point (long[] {x, y}); else null.</summary>
		public object value;

		public Event(string kind, string name, string group, object value)
		{
			this.kind = kind;
			this.name = name;
			this.group = group;
			this.value = value;
		}

		public override string ToString()
		{
			return kind + "(" + name + ", " + group + ", " + (value is long[] p ? p[0] + ";" + p[1] : value) + ")";
		}
	}

	public static void Initialize(int id, string guid, string key)
	{
		Id = id;
		Guid = guid;
		Key = key;
	}

	public static class Log
	{
		/// <summary>Logged and not yet sent.</summary>
		public static readonly List<Event> Queue = new List<Event>();
		/// <summary>Moved here from Queue by ForceSend.</summary>
		public static readonly List<Event> Sent = new List<Event>();
		public static bool Frozen;

		public static void View() { Queue.Add(new Event("View", null, null, null)); }
		public static void Play() { Queue.Add(new Event("Play", null, null, null)); }

		public static void CustomMetric(string name, string group = null, bool unique = false)
		{
			Queue.Add(new Event("CustomMetric", name, group, unique));
		}

		public static void LevelCounterMetric(string name, string level)
		{
			Queue.Add(new Event("LevelCounterMetric", name, level, null));
		}

		public static void LevelAverageMetric(string name, string level, float value)
		{
			Queue.Add(new Event("LevelAverageMetric", name, level, value));
		}

		public static void Heatmap(string metric, string map, long x, long y)
		{
			Queue.Add(new Event("Heatmap", metric, map, new long[] { x, y }));
		}

		public static void Freeze() { Frozen = true; }
		public static void UnFreeze() { Frozen = false; }

		/// <summary>Sends the queue unless frozen; frozen, the events wait in the queue.</summary>
		public static void ForceSend()
		{
			if (Frozen)
				return;
			Sent.AddRange(Queue);
			Queue.Clear();
		}
	}
}
