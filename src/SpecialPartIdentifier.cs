/*
 * Tags an object with one of five non-head slots, set only by serialized data.
 */
using UnityEngine;

public class SpecialPartIdentifier : MonoBehaviour 
{
	public Special Type
	{
		get { return this.type; }
	}
	
	[SerializeField]
	private Special type;
	
	public enum Special
	{
		Chest = 0,
		LeftArm,
		RightArm,
		LeftLeg,
		RightLeg
	}
}
