// Stand-in for Unity's UnityEngine.GameObject: components, activation, hierarchy queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		/// <summary>False for templates (prefabs loaded from Resources): they are not updated, only instantiated.</summary>
		internal readonly bool inWorld;
		internal bool active = true;
		internal bool keep;
		Transform tr;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			inWorld = EngineHost.building == 0;
			if (inWorld)
			{
				EngineHost.objects.Add(this);
			}
			tr = (Transform)CreateComponent(typeof(Transform));
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// This stub keeps any int as the layer, whereas Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// This stub accepts any string as a tag, whereas Unity throws when the tag is not defined
		/// in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
			{
				EngineHost.ActiveChanged(this);
			}
		}

		/// <summary>Makes the component and links it, with no placeholders and no messages.</summary>
		internal Component CreateComponent(Type type)
		{
			Component c = (Component)Serializer.New(type);
			c.go = this;
			if (c is Transform && tr != null)
			{
				((Transform)c).Replace(tr);
				components[components.IndexOf(tr)] = c;
				tr.destroyed = true;
				tr = (Transform)c;
				return c;
			}
			components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null && inWorld)
			{
				b.createdFrame = Time.frameCount;
				EngineHost.behaviours.Add(b);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return componentType.IsInstanceOfType(tr) ? tr : CreateComponent(componentType);
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = CreateComponent(componentType);
			Serializer.FillPlaceholders(c);
			if (EngineHost.defer == 0 && activeInHierarchy)
			{
				EngineHost.Wake(c);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, true, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in tr.children)
				{
					child.gameObject.Collect(found, true, includeInactive);
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					T c = t.gameObject.GetComponent<T>();
					if (c != null)
					{
						return c;
					}
				}
			}
			return default(T);
		}

		/// <summary>Calls the method of that name on every component of the object that has one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				Messages.Send(c, methodName, value);
			}
		}

		/// <summary>The first active object of the world with that name, or at that path from a root ("Root/Child").</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy || go.name != parts[0] || (parts.Length > 1 && go.tr.parent != null))
				{
					continue;
				}
				Transform t = parts.Length > 1 ? go.tr.Find(parts[1]) : go.tr;
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		internal override void DestroyNow() { EngineHost.DestroyObject(this); }
	}
}
