using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bundles
{
	/// <summary>
	/// The asset bundles downloaded to the device. No bundle server exists here, so the database
	/// holds none and the game's assets all load from Resources.
	/// </summary>
	public static class AssetBundleDatabase
	{
		private static List<AssetBundleDescriptor> descriptors = new List<AssetBundleDescriptor>();
		private static Dictionary<AssetBundleDescriptor, AssetBundle> bundles = new Dictionary<AssetBundleDescriptor, AssetBundle>();

		public static bool Loaded { get; private set; }

		/// <summary>
		/// Raised when an update of the bundles completes.
		/// </summary>
		public static event Action OnUpdated;

		/// <summary>
		/// Completes on the next frame, as the check for cached bundles does on a device; until then
		/// the bundles are not loaded.
		/// </summary>
		public static void UpdateBundles()
		{
			Loaded = false;
			Universe.Instance.StartCoroutine(Update());
		}

		private static IEnumerator Update()
		{
			yield return null;

			Loaded = true;
			if (OnUpdated != null)
			{
				OnUpdated();
			}
		}

		public static List<AssetBundleDescriptor> GetDescriptorsByType(AssetBundleType type)
		{
			return descriptors.FindAll(d => d.Type == type);
		}

		public static AssetBundle GetBundleByDescriptor(AssetBundleDescriptor descriptor)
		{
			AssetBundle bundle;
			bundles.TryGetValue(descriptor, out bundle);
			return bundle;
		}
	}
}
