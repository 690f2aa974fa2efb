using System;
using UI;
using UnityEngine;

/// <summary>
/// Shows a tutorial visual over a scene object, found by name under a root object (or in the scene
/// when the root is null), or at a screen position. A followed object is tracked every frame through
/// the main camera; otherwise its position is taken once, through the given camera or the main one.
/// </summary>
public class AddVisualOnUnity : GameAction
{
	private Func<string> getObjectName;
	private Func<GameObject> getRoot;
	private Func<Camera> getCamera;
	private Vector3 screenPosition;
	private GameObjectRef visual;
	private int visualID;
	private bool follow;

	public AddVisualOnUnity(string objectName, GameObjectRef visual, int visualID, Func<GameObject> getRoot, bool follow, Func<Camera> getCamera = null)
		: this(() => objectName, visual, visualID, getRoot, follow, getCamera)
	{
	}

	public AddVisualOnUnity(Func<string> getObjectName, GameObjectRef visual, int visualID, Func<GameObject> getRoot, bool follow, Func<Camera> getCamera = null)
	{
		this.getObjectName = getObjectName;
		this.visual = visual;
		this.visualID = visualID;
		this.getRoot = getRoot;
		this.follow = follow;
		this.getCamera = getCamera;
	}

	/// <summary>
	/// A screen position (pixels) has nothing to follow, so follow changes nothing here.
	/// </summary>
	public AddVisualOnUnity(Vector3 screenPosition, GameObjectRef visual, int visualID, bool follow)
	{
		this.screenPosition = screenPosition;
		this.visual = visual;
		this.visualID = visualID;
	}

	public override void DoAction()
	{
		TutorialModal modal = UIManager.GetInstance<TutorialModal>();
		if(getObjectName == null)
		{
			modal.AddVisualAtPosition(screenPosition, visual, visualID);
		}
		else
		{
			Transform target = FindObject(getRoot != null ? getRoot() : null, getObjectName());
			if(follow)
			{
				modal.AddVisualOnObject(target, visual, visualID);
			}
			else
			{
				Camera camera = getCamera != null ? getCamera() : Camera.main;
				modal.AddVisualAtPosition(camera.WorldToScreenPoint(target.position), visual, visualID);
			}
		}
		ActionDone();
	}
}
