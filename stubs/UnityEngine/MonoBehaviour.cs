// Stand-in for Unity's UnityEngine.MonoBehaviour: the game's scripts, with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		/// <summary>
		/// A name with no matching method gives null and logs nothing, while Unity logs an error.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Messages.Call(this, methodName, value) as IEnumerator;
			return routine == null ? null : Start(routine, methodName);
		}

		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }

		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }

		public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }

		public void StopAllCoroutines() { Stop(c => true); }

		void Stop(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in EngineHost.coroutines.ToArray())
			{
				if (c.owner == this && match(c))
				{
					c.Stop();
				}
			}
		}

		/// <summary>Calls the method of that name after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			// Unlike Unity, this stub has no CancelInvoke or InvokeRepeating, so a scheduled call
			// can't be withdrawn.
			EngineHost.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, at = Time.time + time });
		}
	}
}
