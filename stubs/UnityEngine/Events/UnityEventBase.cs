// Stand-in for Unity's UnityEngine.Events.UnityEventBase: persistent calls from data, then runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField]
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		[NonSerialized]
		List<Delegate> m_Calls;

		internal List<Delegate> listeners { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Calls the persistent listeners and returns a snapshot of the runtime ones, for the caller to run.</summary>
		protected Delegate[] InvokePersistent(params object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				call.Invoke(args);
			}
			return listeners.ToArray();
		}
	}
}
