// Stand-in for Unity's UnityEngine.AnimationEvent: an event of a clip, with its parameters.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationEvent
	{
		public Object objectReferenceParameter { get; set; }
	}
}
