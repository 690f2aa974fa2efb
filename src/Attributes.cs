/*
 * Serializable holder for hit points, damage and power; with no setters, only serialized data
 * fills them, otherwise they read 0.
 */
using UnityEngine;

[System.Serializable]
public class Attributes
{
	public Attributes()
	{
	}
	
	[SerializeField]
	private int hitPoints;
	[SerializeField]
	private int damage;
	[SerializeField]
	private int power;
	
	public int HitPoints
	{
		get {
			return this.hitPoints;
		}
	}
	
	public int Damage
	{
		get {
			return this.damage;
		}
	}
	
	public int Power
	{
		get {
			return this.power;
		}
	}
}
