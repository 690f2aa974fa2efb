// Stand-in for Unity's UnityEngine.AnimationClip: a named clip with a length and its events.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; private set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}
}
