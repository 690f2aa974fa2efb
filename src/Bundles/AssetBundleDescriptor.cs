using System;

namespace Bundles
{
	/// <summary>
	/// A bundle that can be downloaded: what it holds and the names of its objects.
	/// </summary>
	[Serializable]
	public class AssetBundleDescriptor
	{
		public AssetBundleType Type;
		public string[] ObjectNames;
	}
}
