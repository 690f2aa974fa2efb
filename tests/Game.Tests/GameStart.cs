using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UI;

/// <summary>
/// Starts the game as the example does: a fresh process's static state, the world reset on a save
/// folder, the remote configuration, the scene Main, and frames.
/// </summary>
public static class GameStart
{
	public static readonly Dictionary<string, string> NoTutorials = new Dictionary<string, string>
	{
		{ "tutorial_main", "isOn=false" }, { "tutorial_spiderman", "isOn=false" }, { "tutorial_ironman", "isOn=false" },
		{ "tutorial_groot", "isOn=false" }, { "tutorial_captainamerica", "isOn=false" },
	};

	/// <summary>A new save folder for a test.</summary>
	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>Starts the game on the save folder, as a new process would, and runs the splash.</summary>
	public static void Boot(string folder, Dictionary<string, string> configuration = null, SystemLanguage language = SystemLanguage.English)
	{
		ResetStatics();
		EngineHost.Reset(folder);
		// The same draws each run, so a test's fight plays the same way.
		UnityEngine.Random.InitState(1);
		Application.systemLanguage = language;
		FuseSDK.SetGameConfiguration(configuration ?? NoTutorials);
		SceneManager.LoadScene("Main");
		EngineHost.Advance(1f);
	}

	/// <summary>Starts a new game and answers the first-run prompts: the in-app warning and the age gate.</summary>
	public static string ToMenu(string birthYear = "1990")
	{
		string folder = NewFolder();
		Boot(folder);
		WaitFor<InAppWarningPrompt>(10f);
		Tap(UIManager.GetInstance<InAppWarningPrompt>(), "okButton");
		WaitFor<AgeGatePrompt>(3f);
		AgeGatePrompt gate = UIManager.GetInstance<AgeGatePrompt>();
		gate.GetComponentInChildren<UInputField>().text = birthYear;
		gate.Submit();
		EngineHost.Advance(3f);
		return folder;
	}

	/// <summary>Runs frames until a view of that type is open, or fails.</summary>
	public static T WaitFor<T>(float seconds) where T : View
	{
		for (float t = 0; t < seconds; t += EngineHost.FrameTime)
		{
			T view = UIManager.GetInstance<T>();
			if (view != null)
			{
				return view;
			}
			EngineHost.Step();
		}
		throw new Exception(typeof(T).Name + " did not open");
	}

	/// <summary>Clicks the button of that name inside the view, as a player's tap does.</summary>
	public static void Tap(Component view, string button)
	{
		foreach (UnityEngine.UI.Button b in view.GetComponentsInChildren<UnityEngine.UI.Button>())
		{
			if (b.name == button)
			{
				b.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
				EngineHost.Step();
				return;
			}
		}
		throw new Exception("no button " + button);
	}

	static List<KeyValuePair<FieldInfo, object>> firstValues;

	/// <summary>
	/// Static fields back to their first values, as in a new process: read once, before any game
	/// code runs; collections start empty again, arrays keep their first values.
	/// </summary>
	static void ResetStatics()
	{
		if (firstValues == null)
		{
			firstValues = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(FuseSDK).Assembly })
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.ContainsGenericParameters || type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
					{
						continue;
					}
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsLiteral)
						{
							firstValues.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
						}
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			object value = first.Value;
			if (value is System.Collections.IList && !(value is Array) || value is System.Collections.IDictionary)
			{
				if (first.Key.IsInitOnly)
				{
					(value as System.Collections.IList)?.Clear();
					(value as System.Collections.IDictionary)?.Clear();
					continue;
				}
				value = Activator.CreateInstance(value.GetType());
			}
			else if (value != null && value.GetType().Name.StartsWith("UEventHandler"))
			{
				value = Activator.CreateInstance(value.GetType());
			}
			if (!first.Key.IsInitOnly)
			{
				first.Key.SetValue(null, value);
			}
		}
	}
}
