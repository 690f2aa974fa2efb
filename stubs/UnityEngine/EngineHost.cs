// Host API of the UnityEngine stand-in (not Unity's): the world, the frame loop and the life cycle, driven by the start and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>The fixed length of a frame, in seconds.</summary>
		public const float FrameTime = 1f / 30f;
		internal const float Epsilon = 1e-4f;

		internal sealed class Invocation
		{
			internal MonoBehaviour target;
			internal string method;
			internal float at;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		/// <summary>Above 0 while a template (prefab) is built: new objects stay outside the world.</summary>
		internal static int building;
		/// <summary>Above 0 while a tree is built or copied: Awake/OnEnable wait until it is whole.</summary>
		internal static int defer;
		internal static bool inEndPhase;

		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>The last URL given to Application.OpenURL.</summary>
		public static string LastURL { get; internal set; }
		/// <summary>The last movie given to Handheld.PlayFullScreenMovie.</summary>
		public static string LastMovie { get; internal set; }
		/// <summary>Set by Application.Quit.</summary>
		public static bool HasQuit { get; internal set; }

		/// <summary>Destroys everything and clears time, input, PlayerPrefs and loaded assets; PlayerPrefs then live in that folder.</summary>
		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Object.DestroyImmediate(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			operations.Clear();
			building = defer = Serializer.placeholderDepth = 0;
			inEndPhase = false;
			Resources.cache.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Social.Reset();
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
			LastURL = LastMovie = null;
			HasQuit = false;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until that much time has passed (unscaled: it also passes with timeScale 0).</summary>
		public static void Advance(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime - Epsilon)); }

		/// <summary>The key (a KeyCode name or Unity's key name: "a", "escape", "space") is held for the next frame.</summary>
		public static void PressKey(string key) { Input.Press(key); }

		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

		/// <summary>Holds (or releases) a mouse button from the next frame on.</summary>
		public static void SetMouseButton(int button, bool held) { Input.buttonsSet[button] = held; }

		/// <summary>Sends OnApplicationPause(paused) to the active behaviours.</summary>
		public static void SetPaused(bool paused) { Broadcast("OnApplicationPause", paused); }

		/// <summary>Sends OnApplicationFocus(focus) to the active behaviours.</summary>
		public static void SetFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

		internal static void Broadcast(string message, object arg)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b is MonoBehaviour && Runs(b))
				{
					Messages.Send(b, message, arg);
				}
			}
		}

		static bool Runs(Behaviour b) { return !b.destroyed && b.enabledFlag && b.go.activeInHierarchy; }

		static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (AsyncOperation op in operations.ToArray())
			{
				if (op.frame < Time.frameCount)
				{
					operations.Remove(op);
					op.Complete();
				}
			}
			Resume(c => c.wait is WaitForFixedUpdate && Time.frameCount > c.waitFrame);
			Behaviour[] live = behaviours.FindAll(b => b.createdFrame < Time.frameCount).ToArray();
			Start(live);
			Run(live, "Update");
			foreach (Invocation inv in invokes.ToArray())
			{
				if (Time.time + Epsilon >= inv.at)
				{
					invokes.Remove(inv);
					if (!inv.target.destroyed && inv.target.go.activeInHierarchy)
					{
						Messages.Send(inv.target, inv.method);
					}
				}
			}
			Resume(c => c.ReadyAfterUpdate);
			foreach (Behaviour b in live)
			{
				Animator a = b as Animator;
				if (a != null && Runs(a))
				{
					a.Tick(Time.deltaTime);
				}
			}
			Run(live, "LateUpdate");
			inEndPhase = true;
			Resume(c => c.wait is WaitForEndOfFrame && (Time.frameCount > c.waitFrame || !c.waitInEnd));
			inEndPhase = false;
			List<KeyValuePair<Object, float>> due;
			while ((due = destroys.FindAll(d => Time.time + Epsilon >= d.Value)).Count > 0)
			{
				destroys.RemoveAll(d => Time.time + Epsilon >= d.Value);
				foreach (KeyValuePair<Object, float> d in due)
				{
					Object.DestroyImmediate(d.Key);
				}
			}
		}

		/// <summary>
		/// Start of the behaviours not started yet, as Unity runs them at the beginning of a frame,
		/// before that frame's input events: the start calls it before it delivers typed input.
		/// </summary>
		public static void StartPending() { Start(behaviours.ToArray()); }

		static void Start(Behaviour[] live)
		{
			foreach (Behaviour b in live)
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && !mb.started && Runs(mb))
				{
					mb.started = true;
					Messages.Send(mb, "Start");
				}
			}
		}

		static void Run(Behaviour[] live, string message)
		{
			foreach (Behaviour b in live)
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && mb.started && Runs(mb))
				{
					Messages.Send(mb, message);
				}
			}
		}

		static void Resume(Predicate<Coroutine> ready)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && ready(c))
				{
					c.Step();
				}
			}
		}

		// ---- life cycle ----

		/// <summary>Awake (once) and OnEnable (when enabled) of a component of an active object in the world.</summary>
		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.destroyed || !b.go.inWorld)
			{
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Send(b, "Awake");
			}
			if (b.enabledFlag && !b.onEnableCalled && !b.destroyed && b.go.activeInHierarchy)
			{
				b.onEnableCalled = true;
				Messages.Send(b, "OnEnable");
			}
		}

		/// <summary>Brings the object's tree in line with its activeInHierarchy.</summary>
		internal static void ActiveChanged(GameObject go)
		{
			if (!go.inWorld || defer > 0)
			{
				return;
			}
			if (go.activeInHierarchy)
			{
				Activate(go);
			}
			else
			{
				Deactivate(go);
			}
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				Wake(c);
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				if (t.go.active && go.activeInHierarchy)
				{
					Activate(t.go);
				}
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Disable(c as Behaviour);
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				if (t.go.active)
				{
					Deactivate(t.go);
				}
			}
		}

		static void Disable(Behaviour b)
		{
			if (b != null && b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Messages.Send(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || !b.go.inWorld || defer > 0 || !b.awoken || !b.go.activeInHierarchy)
			{
				return;
			}
			if (b.enabledFlag)
			{
				Wake(b);
			}
			else
			{
				Disable(b);
			}
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.inWorld && go.activeInHierarchy)
			{
				Deactivate(go);
			}
			Transform parent = go.transform.parent;
			if (parent != null)
			{
				parent.children.Remove(go.transform);
			}
			Release(go);
		}

		/// <summary>OnDestroy of the awoken components, then the object and its children are gone.</summary>
		static void Release(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Release(c);
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				Release(t.go);
			}
			objects.Remove(go);
			go.destroyed = true;
		}

		static void Release(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null)
				{
					mb.StopAllCoroutines();
				}
				if (b.awoken)
				{
					Messages.Send(b, "OnDestroy");
				}
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		internal static void DestroyComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Destroying the Transform component of '" + c.name + "' is not allowed.");
				return;
			}
			Disable(c as Behaviour);
			Release(c);
			c.go.components.Remove(c);
		}

		/// <summary>Destroys the root objects not kept by DontDestroyOnLoad, then builds Resources/Scenes/NAME.json.</summary>
		internal static void LoadScene(string sceneName)
		{
			string file = Path.Combine(ResourcesPath, "Scenes", sceneName + ".json");
			if (!File.Exists(file))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: " + file + " is missing.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keep)
				{
					Object.DestroyImmediate(go);
				}
			}
			Serializer.BuildScene(JObject.Parse(File.ReadAllText(file)));
		}

		internal static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			HasQuit = true;
			Console.WriteLine("Application.Quit");
		}
	}
}
