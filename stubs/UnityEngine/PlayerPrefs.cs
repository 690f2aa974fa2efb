// Stand-in for Unity's UnityEngine.PlayerPrefs: int, float and string values kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
						{
							values[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
						}
					}
				}
				return values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		/// <summary>Writes the values to the file.</summary>
		public static void Save()
		{
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				o[kv.Key] = JToken.FromObject(kv.Value);
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, o.ToString());
		}

		/// <summary>Forgets the values read, so they are read again from the (new) folder.</summary>
		internal static void Reset() { values = null; }
	}
}
