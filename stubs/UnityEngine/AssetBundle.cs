// Stand-in for Unity's UnityEngine.AssetBundle: a folder of assets, read as Resources are.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string folder = "";

		/// <summary>The bundle at that folder (under EngineHost.ResourcesPath, or absolute).</summary>
		public static AssetBundle LoadFromFile(string path) { return new AssetBundle { folder = path, name = System.IO.Path.GetFileName(path) }; }

		public Object LoadAsset(string name, Type type) { return Resources.Load(folder.Length == 0 ? name : folder.TrimEnd('/') + "/" + name, type); }
	}
}
