/*
 * Chest body part with chest and equipment prefab references and a default capsule along Z.
 */
using UnityEngine;
using System;

[Serializable]
public class Chest : AbstractPart 
{
	/// <summary>
	/// The sentinels are still set here, so a 0.80 by 0.30 capsule, shifted 0.09 down, always
	/// applies.
	/// </summary>
	public Chest()
	{
		if (this.CapsuleCenter == this.undefinedVector3) this.CapsuleCenter = new Vector3(0f, -0.09f, 0.25f);
		if (this.CapsuleHeight == undefinedFloatValue) this.CapsuleHeight = 0.80f;
		if (this.CapsuleRadius == undefinedFloatValue) this.CapsuleRadius = 0.30f;
		if (this.CapsuleDirection == undefinedIntValue) this.CapsuleDirection = 2;
	}
	
	public GameObjectRef ChestPrefab
	{
		get { return this.chestPrefab; }
	}
	
	public GameObjectRef Equipment
	{
		get { return this.equipment; }
	}
	
	[SerializeField]
	private GameObjectRef chestPrefab;
	[SerializeField]
	private GameObjectRef equipment;
}
