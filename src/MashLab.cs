/*
 * Scene component that exposes camera, prefab, anchor and tuning references to the inspector and
 * hands itself to MashLabManager.OnSceneStart when the scene wakes. OnDestroy clears the manager's
 * Initializated flag, so the manager is marked uninitialized whenever this object goes away.
 */
using UI;
using UnityEngine;
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 0414
public class MashLab : MonoBehaviour
{
	[SerializeField]
	[Inspector.Inspect]
	public Camera ScreenshotCamera;

	[Inspector.Inspect]
	[SerializeField]
	public GameObject heroPrefabRef;

	[Inspector.Inspect]
	[SerializeField]
	public GameObject lockedParticuleGameObject;

	[SerializeField]
	[Inspector.Inspect]
	public GameObject lockedParticuleWrapper;
	
	[SerializeField]
	[Inspector.Inspect]
	public Transform playerAnchor;

	[Inspector.Inspect]
	[SerializeField]
	public Transform previewAnchor;

	/// <summary>
	/// Serializable so Unity saves the two floats of playerZRange and previewZRange and shows them
	/// in the inspector.
	/// </summary>
	[Serializable]
	public struct AspectRatioRange
	{
		public float smallestRatioValue;
		public float widestRatioValue;
	}

	public AspectRatioRange playerZRange;
	public AspectRatioRange previewZRange;

	[SerializeField]
	[Inspector.Inspect]
	public float playerTurnSpeed;

	[Inspector.Inspect]
	[SerializeField]
	public Cameraman.CameraContext cameraContext = new Cameraman.CameraContext();

	private void Awake ()
	{
		Manager<MashLabManager>.Instance.OnSceneStart (this);
	}
	private void OnDestroy ()
	{
		Manager<MashLabManager>.Instance.Initializated = false;
	}
}
