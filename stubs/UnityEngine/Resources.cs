// Stand-in for Unity's UnityEngine.Resources: assets and prefabs read from JSON files under EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The asset or prefab at PATH.json (cached); missing art is a blank instance named after the path, anything else missing is null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (systemTypeInstance == typeof(TextAsset))
			{
				return LoadText(path);
			}
			if (!cache.TryGetValue(path, out asset) || !asset)
			{
				asset = Serializer.LoadAsset(path, systemTypeInstance);
			}
			if (asset != null)
			{
				return As(asset, systemTypeInstance);
			}
			if (!Serializer.IsArt(systemTypeInstance))
			{
				return null;
			}
			string key = path + "|" + systemTypeInstance.FullName;
			if (!cache.TryGetValue(key, out asset) || !asset)
			{
				asset = (Object)Serializer.New(systemTypeInstance);
				asset.name = Path.GetFileName(path);
				cache[key] = asset;
			}
			return asset;
		}

		/// <summary>A text file (PATH.json or PATH.txt) as a TextAsset.</summary>
		static Object LoadText(string path)
		{
			string key = path + "|" + typeof(TextAsset).FullName;
			Object asset;
			if (cache.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			foreach (string ext in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(EngineHost.ResourcesPath, path + ext);
				if (File.Exists(file))
				{
					return cache[key] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
			}
			return null;
		}

		static Object As(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		/// <summary>Every asset of the folder (not its subfolders) that is of the type, in file name order.</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string folder = path.Trim('/');
			string dir = Path.Combine(EngineHost.ResourcesPath, folder);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, "*.json");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					string name = Path.GetFileNameWithoutExtension(f);
					Object o = Load(folder.Length == 0 ? name : folder + "/" + name, systemTypeInstance);
					if (o != null)
					{
						found.Add(o);
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>Forgets the asset: the next Load reads it again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(cache))
			{
				if (ReferenceEquals(kv.Value, assetToUnload))
				{
					cache.Remove(kv.Key);
				}
			}
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null); }
	}
}
