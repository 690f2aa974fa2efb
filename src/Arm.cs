/*
 * Arm body part: serialized prefab references for the upper arm, forearm and equipment, plus a
 * default capsule laid along Z.
 */
using UnityEngine;
using System;

[Serializable]
public class Arm : AbstractPart
{
	/// <summary>
	/// The base constructor is empty and its initializers leave the sentinels in place, so these
	/// defaults always apply here.
	/// </summary>
	public Arm()
	{
		if (this.CapsuleCenter == this.undefinedVector3) this.CapsuleCenter = new Vector3(0.028f, 0.010f, 0.145f);
		if (this.CapsuleHeight == undefinedFloatValue) this.CapsuleHeight = 0.50f;
		if (this.CapsuleRadius == undefinedFloatValue) this.CapsuleRadius = 0.15f;
		if (this.CapsuleDirection == undefinedIntValue) this.CapsuleDirection = 2;
	}
	
	public GameObjectRef UpperArmPrefab
	{
		get { return this.upperArmPrefab; }
	}
	
	public GameObjectRef ForeArmPrefab
	{
		get { return this.foreArmPrefab; }
	}
	
	public GameObjectRef EquipmentPrefab
	{
		get { return this.equipmentPrefab; }
	}
	
	[SerializeField]
	private GameObjectRef upperArmPrefab;
	[SerializeField]
	private GameObjectRef foreArmPrefab;
	[SerializeField]
	private GameObjectRef equipmentPrefab;
}
