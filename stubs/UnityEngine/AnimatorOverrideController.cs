// Stand-in for Unity's UnityEngine.AnimatorOverrideController: a controller's clips, some replaced by others; its messages are the controller's.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Clips and Events give the wrapped controller's originals, or empty without one, so unlike
	/// Unity an override changes nothing that plays here.
	/// </summary>
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		List<AnimationClipPair> overrides = new List<AnimationClipPair>();

		public AnimatorOverrideController() { }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>A pair for each clip of the controller, with its override (or null).</summary>
		public AnimationClipPair[] clips
		{
			get
			{
				AnimationClip[] originals = Clips;
				AnimationClipPair[] pairs = new AnimationClipPair[originals.Length];
				for (int i = 0; i < originals.Length; i++)
				{
					AnimationClipPair o = overrides.Find(p => p.originalClip != null && originals[i] != null && p.originalClip.name == originals[i].name);
					pairs[i] = new AnimationClipPair { originalClip = originals[i], overrideClip = o != null ? o.overrideClip : null };
				}
				return pairs;
			}
			set
			{
				overrides = new List<AnimationClipPair>();
				foreach (AnimationClipPair p in value)
				{
					overrides.Add(new AnimationClipPair { originalClip = p.originalClip, overrideClip = p.overrideClip });
				}
			}
		}

		internal override List<AnimatorEvent> Events { get { return runtimeAnimatorController != null ? runtimeAnimatorController.Events : new List<AnimatorEvent>(); } }
		internal override AnimationClip[] Clips { get { return runtimeAnimatorController != null ? runtimeAnimatorController.Clips : new AnimationClip[0]; } }
	}
}
