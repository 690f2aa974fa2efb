// Stand-in for Unity's UnityEngine.AudioClip: no samples, a length only.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField]
		float m_Length;

		public float length { get { return m_Length; } }
	}
}
