// Stand-in for Unity's UnityEngine.WaitForFixedUpdate: a coroutine resumes at the next frame's fixed step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
