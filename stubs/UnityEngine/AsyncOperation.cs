// Stand-in for Unity's UnityEngine.AsyncOperation: work that completes at the start of the next frame.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		readonly Action work;
		internal readonly int frame = Time.frameCount;

		internal AsyncOperation(Action work)
		{
			this.work = work;
			EngineHost.operations.Add(this);
		}

		public bool isDone { get; private set; }

		internal void Complete()
		{
			try
			{
				work?.Invoke();
			}
			finally
			{
				isDone = true;
			}
		}
	}
}
