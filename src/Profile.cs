using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A player's saved data: values of any type by key. The JSON form keeps each value's type, so
/// values read back as the types stored.
/// </summary>
public class Profile
{
	private const string TYPE = "type";
	private const string VALUE = "value";

	private Dictionary<string, object> values = new Dictionary<string, object>();

	/// <summary>
	/// Raised on every change of a value.
	/// </summary>
	public event Action OnChanged;

	public string ID { get; private set; }

	/// <summary>
	/// Time of the last change, in seconds since 1970 (UTC).
	/// </summary>
	public int TimeStamp { get; private set; }

	public Profile(string id)
	{
		ID = id;
	}

	public bool HasKey(string key)
	{
		return values.ContainsKey(key);
	}

	/// <summary>
	/// Null when the key is missing.
	/// </summary>
	public object GetValue(string key)
	{
		object value;
		values.TryGetValue(key, out value);
		return value;
	}

	/// <summary>
	/// The default of T when the key is missing.
	/// </summary>
	public T GetValue<T>(string key)
	{
		object value;
		return values.TryGetValue(key, out value) ? (T)value : default(T);
	}

	public void SetValue(string key, object value)
	{
		values[key] = value;
		Changed();
	}

	public void DeleteKey(string key)
	{
		if (values.Remove(key))
		{
			Changed();
		}
	}

	private void Changed()
	{
		TimeStamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (OnChanged != null)
		{
			OnChanged();
		}
	}

	public string ToJSon()
	{
		JObject entries = new JObject();
		foreach (KeyValuePair<string, object> pair in values)
		{
			JObject entry = new JObject();
			entry[TYPE] = pair.Value == null ? null : pair.Value.GetType().AssemblyQualifiedName;
			entry[VALUE] = pair.Value == null ? null : JToken.FromObject(pair.Value);
			entries[pair.Key] = entry;
		}

		JObject profile = new JObject();
		profile["ID"] = ID;
		profile["TimeStamp"] = TimeStamp;
		profile["Values"] = entries;
		return profile.ToString(Formatting.None);
	}

	/// <summary>
	/// Null when the text holds no profile.
	/// </summary>
	public static Profile FromJSon(string json)
	{
		// Dates stay strings until read as their stored type, so a string value is never turned
		// into a date.
		JObject data = JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
		if (data == null)
		{
			return null;
		}

		Profile profile = new Profile((string)data["ID"]);
		profile.TimeStamp = (int)data["TimeStamp"];
		foreach (JProperty property in ((JObject)data["Values"]).Properties())
		{
			string typeName = (string)property.Value[TYPE];
			profile.values[property.Name] = typeName == null ? null : property.Value[VALUE].ToObject(Type.GetType(typeName));
		}
		return profile;
	}
}
