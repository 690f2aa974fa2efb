/*
 * Overlay that places tutorial visuals such as tap hands and drag arrows under visualParent, keyed
 * by integer ids so callers can remove them later. Each placement turns a point into 0–1 viewport
 * coordinates, and PositionVisual scales those by the canvas size. Visuals attached to world
 * objects are also recorded in transformByUIID and placed again every frame from Camera.main.
 * While a PausePrompt is open, every visual is made transparent through CanvasGroup alpha.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class TutorialModal : View 
{
	public RectTransform visualParent;
	/// <summary>
	/// Reusing an id overwrites the entry; that assignment does not destroy the object instantiated
	/// earlier.
	/// </summary>
	private Dictionary<int, GameObject> tutorialVisualById = new Dictionary<int, GameObject>();
	/// <summary>
	/// Ids of visuals that follow a world transform; every key here must also be in
	/// tutorialVisualById for Update to work.
	/// </summary>
	private Dictionary<int, Transform> transformByUIID = new Dictionary<int, Transform>();

	void Start () 
	{
		UIManager.OnViewLoaded += OnPauseScreenOpened;
		UIManager.OnClosedView += OnPauseScreenClosed;
	}

	void OnDestroy()
	{
		UIManager.OnViewLoaded -= OnPauseScreenOpened;
		UIManager.OnClosedView -= OnPauseScreenClosed;
	}

	private void OnPauseScreenClosed(IView screen, IViewInfo viewInfo)
	{
		if(screen is PausePrompt)
		{
			foreach(KeyValuePair<int, GameObject> pair in tutorialVisualById)
			{
				CanvasGroup group = pair.Value.GetComponent<CanvasGroup>();
				if(group == null)
				{
					// A CanvasGroup is added when missing, so alpha can be set on any visual.
					group = pair.Value.AddComponent<CanvasGroup>();
				}
				group.alpha = 1;
			}
		}
	}

	private void OnPauseScreenOpened(IView screen)
	{
		if(screen is PausePrompt)
		{
			foreach(KeyValuePair<int, GameObject> pair in tutorialVisualById)
			{
				CanvasGroup group = pair.Value.GetComponent<CanvasGroup>();
				if(group == null)
				{
					group = pair.Value.AddComponent<CanvasGroup>();
				}
				group.alpha = 0;
			}
		}
	}
		
	public void AddVisualOnUI(string path, Type screenType, GameObjectRef visual, int visualID)
	{
		View screen = UIManager.GetInstance(screenType) as View;
		// path is a child path under the screen's root; the screen must already be open.
		Transform uiToAddOn = screen.transform.FindChild(path);
		RectTransform rectTr = uiToAddOn.GetComponent<RectTransform>();

		// Pixel position of the UI element as seen by the UI camera. Dividing by the screen size
		// normalizes it, e.g. (540, 960) on a 1080×1920 screen gives (0.5, 0.5).
		Vector3 screenPos = RectTransformUtility.WorldToScreenPoint (UIManager.CameraBehaviour.Camera, rectTr.position);

		Vector3 newPos = new Vector3 (screenPos.x / Screen.width, screenPos.y / Screen.height, screenPos.z);

		GameObject newVisual = Instantiate(visual.Object, Vector3.zero, Quaternion.identity) as GameObject;
		newVisual.GetComponent<RectTransform> ().SetParent (visualParent, false);
		newVisual.GetComponent<RectTransform> ().localScale = Vector3.one;
		tutorialVisualById [visualID] = newVisual;
		PositionVisual(newPos, newVisual);
	}

	public void AddVisualOnUI(Transform uiToAddOn, GameObjectRef visual, int visualID)
	{
		RectTransform rectTr = uiToAddOn.GetComponent<RectTransform>();

		Vector3 screenPos = RectTransformUtility.WorldToScreenPoint (UIManager.CameraBehaviour.Camera, rectTr.position);

		Vector3 newPos = new Vector3 (screenPos.x / Screen.width, screenPos.y / Screen.height, screenPos.z);

		GameObject newVisual = Instantiate(visual.Object, Vector3.zero, Quaternion.identity) as GameObject;
		newVisual.GetComponent<RectTransform> ().SetParent (visualParent, false);
		newVisual.GetComponent<RectTransform> ().localScale = Vector3.one;
		tutorialVisualById [visualID] = newVisual;
		PositionVisual(newPos, newVisual);
	}

	public void AddVisualAtPosition(Vector3 screenPos, GameObjectRef visual, int visualID)
	{
		GameObject newVisual = Instantiate(visual.Object, Vector3.zero, Quaternion.identity) as GameObject;
		newVisual.GetComponent<RectTransform>().SetParent(visualParent, false);
		newVisual.GetComponent<RectTransform> ().localScale = Vector3.one;
		tutorialVisualById [visualID] = newVisual;
		Vector3 newPos = new Vector3 (screenPos.x / Screen.width, screenPos.y / Screen.height, screenPos.z);
		PositionVisual (newPos, newVisual);
	}

	public void AddVisualOnObject(Transform objectTransform, GameObjectRef visual, int visualID)
	{
		transformByUIID [visualID] = objectTransform;
		// The first placement normalizes the main camera's screen point by the screen size. Update
		// later uses WorldToViewportPoint, which gives the same 0–1 range directly.
		Vector3 screenPos = Camera.main.WorldToScreenPoint (objectTransform.position);
		GameObject newVisual = Instantiate(visual.Object, Vector3.zero, Quaternion.identity) as GameObject;
		newVisual.GetComponent<RectTransform> ().SetParent (visualParent, false);
		newVisual.GetComponent<RectTransform> ().localScale = Vector3.one;
		tutorialVisualById [visualID] = newVisual;
		Vector3 newPos = new Vector3 (screenPos.x / Screen.width, screenPos.y / Screen.height, screenPos.z);
		PositionVisual (newPos, newVisual);
	}

	public void Update()
	{
		// Tracked visuals follow their objects every frame, so a moving object or camera keeps its
		// visual aligned.
		foreach (KeyValuePair<int, Transform> pair in transformByUIID)
		{
			Vector3 newPos = Camera.main.WorldToViewportPoint (pair.Value.position);
			GameObject visual = tutorialVisualById [pair.Key];
			PositionVisual (newPos, visual);
		}
	}

	public void ShowDrag(Vector3 from, Vector3 to, int visualId)
	{
		// Drag arrows are not added to transformByUIID, so Update never moves them.
		GameObject newVisual = Instantiate ((GameObject)Manager<TutorialManager>.Instance.dragArrow, Vector3.zero, Quaternion.identity) as GameObject;
		newVisual.GetComponent<RectTransform> ().SetParent (visualParent, false);
		newVisual.GetComponent<RectTransform> ().localScale = Vector3.one;
		DragArrow arrow = newVisual.GetComponent<DragArrow> ();
		arrow.Init (from, to);
		tutorialVisualById [visualId] = newVisual;
	}

	private void PositionVisual(Vector3 viewportPos, GameObject visual)
	{
		// Scales the 0–1 position by the canvas size: (0.5, 0.5) on an 800×600 canvas gives
		// anchoredPosition (400, 300). The z value is dropped.
		Vector3 uiPos = new Vector3(UIManager.Canvas.GetComponent<RectTransform>().sizeDelta.x * viewportPos.x, UIManager.Canvas.GetComponent<RectTransform>().sizeDelta.y * viewportPos.y, 0);

		visual.GetComponent<RectTransform>().anchoredPosition = uiPos;
	}

	public void RemoveVisual(int visualId)
	{
		if (transformByUIID.ContainsKey (visualId)) {
			transformByUIID.Remove (visualId);
		}

		// The id must be present; the dictionary indexer throws KeyNotFoundException for an
		// unknown id.
		GameObject visual = tutorialVisualById [visualId];
		tutorialVisualById.Remove (visualId);
		Destroy (visual);
	}
}
