// Stand-in for Unity's UnityEngine.AssetBundle: a folder of assets, read as Resources are.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string folder = "";

		public Object LoadAsset(string name, Type type) { return Resources.Load(folder.Length == 0 ? name : folder.TrimEnd('/') + "/" + name, type); }
	}
}
