// Stand-in for Unity's UnityEngine.Coroutine: a running routine and what it waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		/// <summary>Nested routines run inside this one; the top one is stepped.</summary>
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly List<Coroutine> waiters = new List<Coroutine>();
		internal object wait;
		internal int waitFrame;
		internal bool waitInEnd, done;
		internal float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		/// <summary>Runs the routine up to its next yield.</summary>
		internal void Step()
		{
			wait = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
				{
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (!other.done)
					{
						wait = other;
						other.waiters.Add(this);
						return;
					}
					continue;
				}
				wait = y;
				waitFrame = Time.frameCount;
				waitInEnd = EngineHost.inEndPhase;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null)
				{
					resumeAt = Time.time + w.seconds;
				}
				return;
			}
		}

		/// <summary>Whether it resumes in the coroutine phase of this frame (after Update).</summary>
		internal bool ReadyAfterUpdate
		{
			get
			{
				// EngineHost.Frame resumes WaitForFixedUpdate and WaitForEndOfFrame in their own
				// phases, once a frame; Unity resumes WaitForFixedUpdate after FixedUpdate, which
				// can run several times or not at all in a frame.
				if (done || wait is WaitForEndOfFrame || wait is WaitForFixedUpdate || wait is Coroutine || Time.frameCount <= waitFrame)
				{
					return false;
				}
				if (wait is WaitForSeconds)
				{
					return Time.time + EngineHost.Epsilon >= resumeAt;
				}
				AsyncOperation op = wait as AsyncOperation;
				return op == null || op.isDone;
			}
		}

		internal void Stop()
		{
			done = true;
			EngineHost.coroutines.Remove(this);
		}

		void Finish()
		{
			Stop();
			foreach (Coroutine c in waiters)
			{
				if (!c.done)
				{
					c.Step();
				}
			}
		}
	}
}
