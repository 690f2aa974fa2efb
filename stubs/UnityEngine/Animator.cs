// Stand-in for Unity's UnityEngine.Animator: keeps its parameters and sends the messages its controller lists for a trigger, bool or state ("Entry": the default state, on enable).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		sealed class Pending
		{
			internal string send;
			internal string arg;
			internal float left;
		}

		[NonSerialized]
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized]
		readonly List<Pending> pending = new List<Pending>();
		RuntimeAnimatorController controller;

		public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; } }
		public float speed { get; set; } = 1f;

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public bool GetBool(string name) { return Get(name, false); }

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			parameters[name] = value;
			if (value && !was)
			{
				Fire(e => e.on == name);
			}
		}

		public void SetTrigger(string name)
		{
			// The trigger stays true until Rebind, whereas Unity resets a trigger once a
			// transition consumes it.
			parameters[name] = true;
			Fire(e => e.on == name);
		}

		/// <summary>
		/// This stub only schedules the messages listed for that state, whereas Unity's Play
		/// switches the animator's current state.
		/// </summary>
		public void Play(int stateNameHash) { Fire(e => StringToHash(e.on) == stateNameHash); }

		/// <summary>Back to the default state: parameters cleared, scheduled messages dropped.</summary>
		public void Rebind()
		{
			parameters.Clear();
			pending.Clear();
		}

		/// <summary>CRC-32 of the name.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return (int)~crc;
		}

		T Get<T>(string name, T defaultValue)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is T ? (T)v : defaultValue;
		}

		void Fire(Predicate<RuntimeAnimatorController.AnimatorEvent> match)
		{
			if (controller == null)
			{
				return;
			}
			foreach (RuntimeAnimatorController.AnimatorEvent e in controller.Events)
			{
				if (e.on != null && match(e))
				{
					pending.Add(new Pending { send = e.send, arg = e.arg, left = e.after });
				}
			}
		}

		/// <summary>Each frame while active: sends the messages that are due.</summary>
		internal void Tick(float deltaTime)
		{
			foreach (Pending p in pending.ToArray())
			{
				p.left -= deltaTime * speed;
				if (p.left <= EngineHost.Epsilon && pending.Remove(p))
				{
					int n;
					gameObject.SendMessage(p.send, p.arg != null && int.TryParse(p.arg, out n) ? (object)n : p.arg);
				}
			}
		}

		void OnEnable() { Fire(e => e.on == "Entry"); }

		void OnDisable() { pending.Clear(); }
	}
}
