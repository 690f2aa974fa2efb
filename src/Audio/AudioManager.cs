using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
	/// <summary>
	/// Plays music and sounds. Nothing is heard here: a sound that loops lasts until stopped, any
	/// other ends as it starts; one piece of music plays at a time.
	/// </summary>
	public static class AudioManager
	{
		private static Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
		private static List<AudioObject> loops = new List<AudioObject>();
		private static AudioObject currentMusic;

		public static AudioCategory GetCategory(string name)
		{
			AudioCategory category;
			if (!categories.TryGetValue(name, out category))
			{
				category = new AudioCategory(name);
				categories[name] = category;
			}
			return category;
		}

		/// <summary>
		/// Null for no item.
		/// </summary>
		public static AudioObject Play(AudioItem item)
		{
			if (item == null)
			{
				return null;
			}

			AudioObject sound = new AudioObject(item);
			loops.RemoveAll(s => !s.IsPlaying);
			if (item.loop)
			{
				loops.Add(sound);
			}
			else
			{
				sound.Stop();
			}
			return sound;
		}

		/// <summary>
		/// Plays the item at the transform; where a sound plays matters only to a listener.
		/// </summary>
		public static AudioObject Play(AudioItem item, Transform transform)
		{
			return Play(item);
		}

		/// <summary>
		/// Stops every playing of the item.
		/// </summary>
		public static void Stop(AudioItem item)
		{
			foreach (AudioObject sound in loops)
			{
				if (sound.AudioItem == item)
				{
					sound.Stop();
				}
			}
		}

		/// <summary>
		/// Replaces the current music.
		/// </summary>
		public static void PlayMusic(AudioItem item)
		{
			if (currentMusic != null)
			{
				currentMusic.Stop();
			}
			currentMusic = item == null ? null : new AudioObject(item);
		}

		public static AudioObject GetCurrentMusic()
		{
			return currentMusic;
		}

		public static bool IsCurrentMusic(AudioItem item)
		{
			return currentMusic != null && currentMusic.AudioItem == item;
		}
	}
}
