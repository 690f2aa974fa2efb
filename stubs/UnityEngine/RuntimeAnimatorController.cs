// Stand-in for Unity's UnityEngine.RuntimeAnimatorController: Animators/NAME.json lists its clips' messages {"on","after","send","arg"}.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		public class AnimatorEvent
		{
			public string on;
			public float after;
			public string send;
			/// <summary>The message's argument, as an animation event's: an int (also for an enum parameter) or a string.</summary>
			public string arg;
		}

		public List<AnimatorEvent> events = new List<AnimatorEvent>();
		public AnimationClip[] animationClips = new AnimationClip[0];

		internal virtual List<AnimatorEvent> Events { get { return events; } }
		internal virtual AnimationClip[] Clips { get { return animationClips; } }
	}
}
