// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime: a coroutine waits that much unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;

		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup + EngineHost.Epsilon < until; } }
	}
}
