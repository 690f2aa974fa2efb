// Stand-in for Unity's UnityEngine.WaitForSeconds: a coroutine waits that much game (scaled) time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
