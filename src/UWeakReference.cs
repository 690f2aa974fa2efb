using UnityEngine;

/// <summary>
/// An asset by its Resources path, loaded when first asked for and again after it was unloaded.
/// </summary>
[System.Serializable]
public class UWeakReference<T> where T : Object
{
	[SerializeField]
	private string path = string.Empty;

	private T asset;

	/// <summary>
	/// Null when no path is set.
	/// </summary>
	public T Object
	{
		get
		{
			if (asset == null && !string.IsNullOrEmpty(path))
			{
				asset = Resources.Load<T>(path);
			}
			return asset;
		}
	}

	public static implicit operator T(UWeakReference<T> reference)
	{
		return reference == null ? null : reference.Object;
	}
}
