// Stand-in for Unity's UnityEngine.Animation (legacy): plays its clip for the clip's length, automatically when enabled.
using System;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		[NonSerialized]
		float end = -1f;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return Time.time + EngineHost.Epsilon < end; } }

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			end = Time.time + clip.length;
			return true;
		}

		void OnEnable()
		{
			if (playAutomatically)
			{
				Play();
			}
		}
	}
}
