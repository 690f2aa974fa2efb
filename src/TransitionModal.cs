/*
 * Full-screen transition gate driven by static state. The static entry points store a mode and a
 * target screen, scene or coroutine, then show this modal on the Modal layer. After the delay the
 * intro animation plays. When the gate reports closed, OnClosed clears the Prompt layer, starts
 * the job for the stored mode and raises onGateClosed once. Each job closes this view and raises
 * onGateFinished; with mode None, or Manual with no coroutine, no job starts and the view stays
 * open.
 */
using UnityEngine;
using System.Collections;
using UI;

public class TransitionModal : View
{
	public static UEventHandler onGateCanceled = new UEventHandler();
	public static UEventHandler onGateClosed = new UEventHandler();
	public static UEventHandler onGateFinished = new UEventHandler();
	public static UEventHandler onGateOpened = new UEventHandler();

	private static GateMode mode = GateMode.None;
	private static System.Type screenToGo;
	private static string sceneToLoad;
	private static IEnumerator coroutineToExecute;
	private static TransitionModal instance;
	/// <summary>
	/// Written only by ManualTransition, so the other entry points reuse whatever value it last
	/// set.
	/// </summary>
	private static float delay = 0f;

	public static bool videoProcessingActive = false;

	private enum GateMode
	{
		None, Manual, Screen, Scene
	}

	// --------------------------------------------------------- GETTERS / SETTERS
	public static System.Type ScreenToGo
	{
		get
		{
			return (screenToGo == null) ? typeof(MashLabScreen) : screenToGo;
		}
		set
		{
			screenToGo = value;
		}
	}

	public float Delay
	{
		get
		{
			// Never below minimumDelay: with the default of 0.5, a stored delay of 0 waits 0.5
			// seconds and a delay of 2 waits 2 seconds.
			return ((delay > minimumDelay) ? delay : minimumDelay);
		}
	}

	// --------------------------------------------------------- ROUTINES
	private void Awake ()
	{
		instance = this;	
	}

	private void Start ()
	{
		StartCoroutine(DelayedIntro());
	}

	private IEnumerator DelayedIntro()
	{
		if (Delay > 0)
		{
			yield return new WaitForSeconds(Delay);
		}
		animator.SetBool("PlayIntro", true);
	}

	public void OnClosing()
	{
	}

	public void OnClosed()
	{
		UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);

		switch (mode)
		{
			case GateMode.Manual:
				if (coroutineToExecute != null)
				{
					StartCoroutine(LoadCoroutine());
				}
				break;

			case GateMode.Scene:
				StartCoroutine(LoadSceneAndScreen());				
				break;

			case GateMode.Screen:
				StartCoroutine(LoadScreen());
				break;
		}

		if (onGateClosed != null)
		{
			onGateClosed.Invoke();
			// Cleared after invoking, so closed handlers fire once per transition; the opened and
			// finished handlers are kept.
			onGateClosed.Clear();
		}
	}

	public void OnOpening()
	{
	}

	public void OnOpened()
	{
		if (onGateOpened != null)
		{
			onGateOpened.Invoke();
		}
	}

	// --------------------------------------------------------- INTERNAL
	private IEnumerator LoadScreen()
	{
		UIManager.ShowView(ScreenToGo, ViewLayers.Main);

		// Polls each frame until UIManager reports the target screen, then holds the gate one more
		// second before closing.
		while(UIManager.GetInstance(ScreenToGo) == null)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1f);

		UIManager.CloseView(this);

		if (onGateFinished != null)
		{
			onGateFinished.Invoke();
		}
	}

	private IEnumerator LoadSceneAndScreen()
	{
		// With a null or empty scene name, only the screen is shown.
		if (!string.IsNullOrEmpty(sceneToLoad))
		{
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneToLoad);
		}

		UIManager.ShowView(ScreenToGo, ViewLayers.Main);

		while (UIManager.GetInstance(ScreenToGo) == null)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1f);

		UIManager.CloseView(this);

		if (onGateFinished != null)
		{
			onGateFinished.Invoke();
		}
	}

	private IEnumerator LoadCoroutine()
	{
		// Runs the caller's coroutine to completion before the 0.25 second delayed close.
		yield return StartCoroutine(coroutineToExecute);

		StartCoroutine(DelayedClose());
	}

	private IEnumerator DelayedClose()
	{
		yield return new WaitForSeconds(0.25f);

		UIManager.CloseView(this);

		if (onGateFinished != null)
		{
			onGateFinished.Invoke();
		}
	}

	public static void ManualTransition(IEnumerator coroutine, float delay = 0)
	{
		mode = GateMode.Manual;
		coroutineToExecute = coroutine;
		TransitionModal.delay = delay;
		UIManager.ShowView<TransitionModal>(ViewLayers.Modal);
	}

	public static void TransitionTo(System.Type screen)
	{
		mode = GateMode.Screen;
		ScreenToGo = screen;
		UIManager.ShowView<TransitionModal>(ViewLayers.Modal);
	}

	public static void TransitionTo(string scene, System.Type screen)
	{
		mode = GateMode.Scene;
		sceneToLoad = scene;
		ScreenToGo = screen;
		UIManager.ShowView<TransitionModal>(ViewLayers.Modal);
	}

	public static void ShowTransition()
	{
		mode = GateMode.None;
		UIManager.ShowView<TransitionModal>(ViewLayers.Modal);
	}

	[SerializeField]
	private float minimumDelay = 0.5f;
}
