// Stand-in for Unity's UnityEngine.AnimationClipPair: a clip of a controller and the clip that overrides it.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}
}
