using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host: loads the first scene, runs the engine stand-in's frames and takes typed input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		EngineHost.Reset(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save"));
		UIManager.OnShowedView += (view, info) => Console.WriteLine("[view] shown " + view.GetType().Name);
		UIManager.OnClosedView += (view, info) => Console.WriteLine("[view] closed " + view.GetType().Name);
		if (args.Length > 1)
		{
			FuseSDK.SetGameConfiguration(Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(args[1])));
		}
		SceneManager.LoadScene("Main");
		EngineHost.Advance(1f);
		string line;
		while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			try
			{
				EngineHost.StartPending();
				if (!Run(words))
				{
					return;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + (e.InnerException ?? e));
			}
			EngineHost.Step();
		}
	}

	static bool Run(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				EngineHost.Advance(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "press":
				Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
				break;
			case "tap":
				if (UIManager.GetInstance<TransitionModal>() != null)
				{
					// The gate over a screen or scene change holds no button and covers the views under it.
					Console.WriteLine("! the transition covers " + words[1]);
					break;
				}
				int skip = words.Length > 2 ? int.Parse(words[2]) - 1 : 0;
				// A finger reaches the view on top that holds such a button: the highest layer's, the last shown in it.
				View top = Object.FindObjectsOfType<View>().Where(v => v.GetComponentsInChildren<Button>().Any(b => b.name == words[1])).OrderBy(v => Layer(v.transform)).LastOrDefault();
				GameObject target = (top != null ? top.GetComponentsInChildren<Button>() : Object.FindObjectsOfType<Button>()).Select(b => b.gameObject).Where(g => g.name == words[1]).Skip(skip).FirstOrDefault();
				if (target == null)
				{
					// A tap on an object with a collider (an attack target) is Unity's OnMouseDown.
					target = Object.FindObjectsOfType<Collider>().Select(c => c.gameObject).Where(g => g.name == words[1] || g.name == words[1] + "(Clone)").Skip(skip).FirstOrDefault();
					if (target != null)
					{
						target.SendMessage("OnMouseDown");
						break;
					}
					Console.WriteLine("! no button " + words[1]);
					break;
				}
				target.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
				break;
			case "click":
				EngineHost.SetMouseButton(0, true);
				EngineHost.Step();
				EngineHost.SetMouseButton(0, false);
				break;
			case "mouse":
				EngineHost.SetMousePosition(new Vector3(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture), 0f));
				if (words.Length > 3)
				{
					EngineHost.SetMouseButton(0, words[3] == "down");
				}
				break;
			case "key":
				EngineHost.PressKey(words[1]);
				break;
			case "online":
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "offline":
				Application.internetReachability = NetworkReachability.NotReachable;
				break;
			case "pause":
				EngineHost.SetFocus(false);
				EngineHost.SetPaused(true);
				break;
			case "resume":
				EngineHost.SetPaused(false);
				EngineHost.SetFocus(true);
				break;
			case "views":
				foreach (View view in Object.FindObjectsOfType<View>())
				{
					string buttons = string.Join(" ", view.GetComponentsInChildren<Button>().Select(b => b.gameObject.name));
					// What the view holds that was made at run time, e.g. the tutorial's hands and arrows.
					string made = string.Join(" ", view.GetComponentsInChildren<Transform>().Where(t => t != view.transform && t.name.EndsWith("(Clone)")).Select(t => t.name));
					// The texts it shows, e.g. the life bars' damage and heal numbers.
					string texts = string.Join(" ", view.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.transform.parent.name + "/" + t.name + "=\"" + t.text + "\""));
					Console.WriteLine(view.GetType().Name + ": " + buttons + (made.Length > 0 ? " | " + made : "") + (texts.Length > 0 ? " | " + texts : ""));
				}
				string tappable = string.Join(" ", Object.FindObjectsOfType<Collider>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.name));
				Console.WriteLine("objects: " + tappable);
				// The Mash Lab's parts, to drag one of the previewed hero onto the player's hero.
				if (UIManager.GetInstance<MashLabScreen>() != null && Manager<MashLabManager>.Instance.Initializated)
				{
					Console.WriteLine("parts: preview " + Parts(Manager<MashLabManager>.Instance.GetPreviewHeroGameObject()) + " player " + Parts(Manager<MashLabManager>.Instance.GetPlayerHeroGameObject()));
				}
				QTE qte = Object.FindObjectOfType<QTE>();
				if (qte != null)
				{
					Console.WriteLine("qte " + qte.GetType().Name + Aim(qte));
				}
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("! commands: wait S, press VIEW METHOD [ARG], tap OBJECT [N], click, mouse X Y [down|up], key K, online, offline, pause, resume, views, quit");
				break;
		}
		return true;
	}

	/// <summary>
	/// The screen positions of what a special's QTE asks the player to aim at: the web and the
	/// target to swipe toward, or the magnet and its targets.
	/// </summary>
	static string Aim(QTE qte)
	{
		QTESpider spider = qte as QTESpider;
		if (spider != null)
		{
			GameObject target = spider.GetCurrentTarget();
			return ": web " + At(spider.GetCamera(), spider.spideyWeb) + (target != null ? " target " + At(spider.GetCamera(), target) : "");
		}
		if (qte is QTEMagnet)
		{
			return ": magnet " + At(Camera.main, qte.gameObject) + " targets " + string.Join(" ", Object.FindObjectsOfType<QTEMagnetTarget>().Select(t => At(Camera.main, t.gameObject)));
		}
		// The timing QTEs: a tap counts while a circle's scale is near the target, or while a node is lit.
		QTEHulk hulk = qte as QTEHulk;
		if (hulk != null)
		{
			return ": circles " + string.Join(" ", hulk.GetComponentsInChildren<TimingCircle>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.transform.localScale.x.ToString("0.000"))) + " target " + hulk.targetScale.ToString("0.000");
		}
		QTEIronMan ironMan = qte as QTEIronMan;
		if (ironMan != null && ironMan.UsedNodeList != null && ironMan.UsedNodeList.Select(n => n.GetComponentInChildren<Animator>()).Any(a => a.GetBool("Over") && !a.GetBool("Success") && !a.GetBool("Missed")))
		{
			return ": node lit";
		}
		return "";
	}

	/// <summary>The UI layer a view is shown on: the name of the layer's root above it.</summary>
	static ViewLayers Layer(Transform view)
	{
		ViewLayers layer = ViewLayers.Main;
		for (Transform t = view.parent; t != null && !Enum.TryParse(t.name, out layer); t = t.parent)
		{
		}
		return layer;
	}

	static string Parts(GameObject hero)
	{
		return string.Join(" ", hero.GetComponentsInChildren<CapsuleCollider>().Select(c => c.GetComponent<PartInformation>().Part.PartType + " " + At(Manager<CameraManager>.Instance.MainCameraBehaviour.Camera, c.transform.TransformPoint(c.center))).Distinct());
	}

	static string At(Camera camera, GameObject target)
	{
		return At(camera, target.transform.position);
	}

	static string At(Camera camera, Vector3 position)
	{
		Vector3 point = camera.WorldToScreenPoint(position);
		return (int)point.x + "," + (int)point.y;
	}

	/// <summary>
	/// Calls a handler of an open view by name, as a button's persistent listener does.
	/// </summary>
	static void Press(string viewName, string method, string arg)
	{
		View view = Object.FindObjectsOfType<View>().LastOrDefault(v => v.GetType().Name == viewName);
		if (view == null)
		{
			Console.WriteLine("! no open view " + viewName);
			return;
		}
		FieldInfo field = view.GetType().GetField(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (field != null && typeof(InputField).IsAssignableFrom(field.FieldType))
		{
			((InputField)field.GetValue(view)).text = arg ?? "";
			return;
		}
		MethodInfo info = view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
		if (info == null)
		{
			Console.WriteLine("! " + viewName + " has no " + method);
			return;
		}
		object[] values = arg == null ? new object[0] : new[] { Convert(arg, info.GetParameters()[0].ParameterType) };
		info.Invoke(view, values);
	}

	static object Convert(string arg, Type type)
	{
		if (type.IsEnum)
		{
			return Enum.Parse(type, arg, true);
		}
		if (typeof(Object).IsAssignableFrom(type))
		{
			return Object.FindObjectsOfType<GameObject>().Where(g => g.name == arg)
				.Select(g => type == typeof(GameObject) ? (object)g : g.GetComponent(type)).FirstOrDefault();
		}
		return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}
