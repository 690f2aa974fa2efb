/*
 * Head body part: a base prefab plus smiling, angry, surprised and impressed variants, each
 * created non-null before serialized data fills it, and a default capsule along X.
 */
using System;
using UnityEngine;
using Inspector;

[Serializable]
public class Head : AbstractPart
{
	/// <summary>
	/// Height 0.10 is under twice the 0.15 radius, so Unity treats the capsule as a sphere of
	/// radius 0.15, and the X axis changes nothing.
	/// </summary>
	public Head()
	{
		if (this.CapsuleCenter == this.undefinedVector3) this.CapsuleCenter = new Vector3(0f, -0.05f, 0.06f);
		if (this.CapsuleHeight == undefinedFloatValue) this.CapsuleHeight = 0.10f;
		if (this.CapsuleRadius == undefinedFloatValue) this.CapsuleRadius = 0.15f;
		if (this.CapsuleDirection == undefinedIntValue) this.CapsuleDirection = 0;
	}
	
	public GameObjectRef Prefab
	{
		get { return this.prefab; }
	}
	
	public GameObjectRef SmilingHeadPrefab
	{
		get { return this.smilingHeadPrefab; }
	}
	
	public GameObjectRef AngryHeadPrefab
	{
		get { return this.angryHeadPrefab; }
	}
	
	public GameObjectRef SurprisedHeadPrefab
	{
		get { return this.surprisedHeadPrefab; }
	}
	
	public GameObjectRef ImpressedHeadPrefab
	{
		get { return this.impressedHeadPrefab; }
	}
	
	[SerializeField]
	private GameObjectRef prefab = new GameObjectRef();
	[SerializeField]
	private GameObjectRef smilingHeadPrefab = new GameObjectRef();
	[SerializeField]
	private GameObjectRef angryHeadPrefab = new GameObjectRef();
	[SerializeField]
	private GameObjectRef surprisedHeadPrefab = new GameObjectRef();
	[SerializeField]
	private GameObjectRef impressedHeadPrefab = new GameObjectRef();
}
