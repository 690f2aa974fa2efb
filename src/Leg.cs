/*
 * Leg body part with thigh and lower-leg prefab references and a default capsule along Z.
 */
using UnityEngine;
using System;

[Serializable]
public class Leg : AbstractPart
{
	/// <summary>
	/// These defaults always apply here: 0.60 tall, 0.15 radius, shifted 0.033 toward negative X.
	/// </summary>
	public Leg()
	{
		if (this.CapsuleCenter == this.undefinedVector3) this.CapsuleCenter = new Vector3(-0.033f, 0, 0.20f);
		if (this.CapsuleHeight == undefinedFloatValue) this.CapsuleHeight = 0.60f;
		if (this.CapsuleRadius == undefinedFloatValue) this.CapsuleRadius = 0.15f;
		if (this.CapsuleDirection == undefinedIntValue) this.CapsuleDirection = 2;
	}
	
	public GameObjectRef ThighPrefab
	{
		get { return this.thighPrefab; }
	}
	
	public GameObjectRef LegPrefab
	{
		get { return this.legPrefab; }
	}
	
	[SerializeField]
	private GameObjectRef thighPrefab;
	[SerializeField]
	private GameObjectRef legPrefab;
}
