// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, forwarding the GameObject's queries.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized]
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		/// <summary>
		/// Unity also has overloads taking SendMessageOptions; this stub offers only the name and
		/// an optional value.
		/// </summary>
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }

		internal override void DestroyNow() { EngineHost.DestroyComponent(this); }
	}
}
