// Stand-in for Unity's UnityEngine.Events.UnityEvent.
using System;

namespace UnityEngine.Events
{
	/// <summary>
	/// Unlike Unity's UnityEvent, this stub has no RemoveListener.
	/// </summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in InvokePersistent())
			{
				call();
			}
		}
	}
}
