using System;
using UI;
using UnityEngine;

/// <summary>
/// Shows the tutorial drag arrow from one scene object to another, placed through the given camera
/// or the main one.
/// </summary>
public class ShowDragAction : GameAction
{
	private Func<GameObject> getFrom;
	private Func<GameObject> getTo;
	private Func<Camera> getCamera;
	private int visualID;

	/// <summary>
	/// From and to are the objects named fromName and toName under the roots.
	/// </summary>
	public ShowDragAction(string fromName, Func<GameObject> getFromRoot, string toName, Func<GameObject> getToRoot, int visualID)
		: this(() => FindObject(getFromRoot(), fromName).gameObject, () => FindObject(getToRoot(), toName).gameObject, visualID, null)
	{
	}

	public ShowDragAction(Func<GameObject> getFrom, Func<GameObject> getTo, int visualID, Func<Camera> getCamera)
	{
		this.getFrom = getFrom;
		this.getTo = getTo;
		this.visualID = visualID;
		this.getCamera = getCamera;
	}

	public override void DoAction()
	{
		Camera camera = getCamera != null ? getCamera() : Camera.main;
		Vector3 from = camera.WorldToScreenPoint(getFrom().transform.position);
		Vector3 to = camera.WorldToScreenPoint(getTo().transform.position);
		UIManager.GetInstance<TutorialModal>().ShowDrag(from, to, visualID);
		ActionDone();
	}
}
