using UnityEngine;

namespace Audio
{
	/// <summary>
	/// A sound or a piece of music, as an asset.
	/// </summary>
	public class AudioItem : ScriptableObject
	{
		/// <summary>
		/// A looping sound plays until stopped; any other ends on its own.
		/// </summary>
		public bool loop;
	}
}
