/*
 * Holds one body part's data: combat stats that only serialized fields can set, and capsule shape
 * settings that SpawnCollider turns into physics components. The capsule fields start at sentinel
 * values (zero vector, float.MaxValue, int.MaxValue). Each subclass constructor checks for them
 * and fills in its own default shape, and Unity then overwrites them with any saved values. The
 * owning CharacterDefinition sets PartType.
 */
using UnityEngine;

public abstract class AbstractPart
{
	protected const float undefinedFloatValue = float.MaxValue;
	protected const int undefinedIntValue = int.MaxValue;
	
	protected AbstractPart() { }
	
	public BodyPartsType PartType
	{
		get { return partType; }
		set { partType = value; }
	}

	public int HitPoints
	{
		get { return this.hitPoints; }
	}

	public int Damage
	{
		get { return this.damage; }
	}

	public int Power
	{
		get { return this.power; }
	}
	
	public Vector3 CapsuleCenter
	{
		get { return this.capsuleCenter; }
		set { this.capsuleCenter = value; }
	}
	
	public float CapsuleHeight
	{
		get { return this.capsuleHeight; }
		set { this.capsuleHeight = value; }
	}
	
	public float CapsuleRadius
	{
		get { return this.capsuleRadius; }
		set { this.capsuleRadius = value; }
	}
	
	public int CapsuleDirection
	{
		get { return this.capsuleDirection; }
		set { this.capsuleDirection = value; }
	}
	
	/// <summary>
	/// Adds a capsule collider with this part's shape and a kinematic, gravity-free Rigidbody, so
	/// the object moves only with its transform yet still takes part in physics contacts.
	/// </summary>
	public void SpawnCollider(GameObject part)
	{
		CapsuleCollider collider = part.AddComponent<CapsuleCollider>();
		collider.center = this.capsuleCenter;
		collider.radius = this.capsuleRadius;
		collider.height = this.capsuleHeight;
		// Direction picks the capsule axis: 0 is X, 1 is Y, 2 is Z.
		collider.direction = this.capsuleDirection;
		Rigidbody rigidbody = part.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
	}

	[SerializeField]
	private int hitPoints = 100;
	[SerializeField]
	private int damage = 100;
	[SerializeField]
	private int power = 10;
	[SerializeField]
	private BodyPartsType partType;
	
	protected Vector3 undefinedVector3 = Vector3.zero;
	[SerializeField]
	private Vector3 capsuleCenter = Vector3.zero;
	[SerializeField]
	private float capsuleHeight = float.MaxValue;
	[SerializeField]
	private float capsuleRadius = float.MaxValue;
	[SerializeField]
	private int capsuleDirection = int.MaxValue;

	/// <summary>
	/// NoPart comes after the six real slots and has value 6.
	/// </summary>
	public enum BodyPartsType
	{
		Head = 0,
		Chest,
		LeftArm,
		RightArm,
		LeftLeg,
		RightLeg,
		NoPart
	}
};
