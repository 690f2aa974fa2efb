/*
 * ScriptableObject asset describing one character: ids, name, analytics tag, animation overrides,
 * UI textures, an unlock product and six body parts. The Calculate methods sum each stat over the
 * parts, and the Get methods scale those totals against GameManager maxima to give fractions.
 */
using UnityEngine;
using System.Collections.Generic;
using Inspector;
using Localization;

/// <summary>
/// This is the main container for all parts of a character definition.
/// </summary>
public class CharacterDefinition : ScriptableObject
{
	/// <summary>
	/// Private, so other code can't call new on it; field initializers have already built the
	/// parts, and left and right limbs share a class, so PartType is what tells them apart.
	/// </summary>
	private CharacterDefinition() {
		this.head.PartType = AbstractPart.BodyPartsType.Head;
		this.chest.PartType = AbstractPart.BodyPartsType.Chest;
		this.rightArm.PartType = AbstractPart.BodyPartsType.RightArm;
		this.leftArm.PartType = AbstractPart.BodyPartsType.LeftArm;
		this.rightLeg.PartType = AbstractPart.BodyPartsType.RightLeg;
		this.leftLeg.PartType = AbstractPart.BodyPartsType.LeftLeg;
	}
	
	public int Id
	{
		get { return id; }
	}
	
	public int BackgroundColorId
	{
		get { return backgroundColorId; }
	}
	
	public string HeroName
	{
		get { return heroName; }
	}
	
	public string AnalyticsTag
	{
		get { return analyticsTag; }
	}
	
	public AnimatorOverrideController OverrideController
	{
		get { return overrideController; }
	}
	
	public GameObjectRef SpecialInputPrefab
	{
		get { return specialInputPrefab; }
	}
	
	public Head Head
	{
		get { return this.head; }
	}
	
	public Chest Chest
	{
		get { return this.chest; }
	}
	
	public Arm RightArm
	{
		get { return this.rightArm; }
	}
	
	public Arm LeftArm
	{
		get { return this.leftArm; }
	}
	
	public Leg RightLeg
	{
		get { return this.rightLeg; }
	}
	
	public Leg LeftLeg
	{
		get { return this.leftLeg; }
	}
	
	/// <summary>
	/// With every part at its default of 100 hit points the total is 600; CalculateDamage works the
	/// same way.
	/// </summary>
	public int CalculateHitPoints()
	{
		return this.Head.HitPoints + this.Chest.HitPoints + this.RightArm.HitPoints + this.LeftArm.HitPoints + 
			this.RightLeg.HitPoints + this.LeftLeg.HitPoints;
	}
	
	public int CalculateDamage()
	{
		return this.Head.Damage + this.Chest.Damage + this.RightArm.Damage + this.LeftArm.Damage +
			this.RightLeg.Damage + this.LeftLeg.Damage;
	}
	
	/// <summary>
	/// At the default power of 10 per part the total is 60.
	/// </summary>
	public int CalculatePower()
	{
		return this.Head.Power + this.Chest.Power + this.RightArm.Power + this.LeftArm.Power +
			this.RightLeg.Power + this.LeftLeg.Power;
	}
	
	/// <summary>
	/// For example, 600 damage against a maximum of 1200 gives 0.5; totals above the maximum give
	/// more than 1, and a maximum of 0 yields infinity or NaN from float division rather than an
	/// exception.
	/// </summary>
	public float GetDamagePercentage()
	{
		return (float)CalculateDamage() / (float)Manager<GameManager>.Instance.MaxDamage;
	}
	
	public float GetHealthPercentage()
	{
		return (float)CalculateHitPoints() / (float)Manager<GameManager>.Instance.MaxHP;
	}
	
	public float GetPowerPercentage()
	{
		return (float)CalculatePower() / (float)Manager<GameManager>.Instance.MaxPower;
	}
	
	/// <summary>
	/// The backing list has no SerializeField and is private, so on a loaded asset it stays null
	/// until code assigns it.
	/// </summary>
	public List<GameObject> ObjectReference
	{
		get { return this.objectReferences; }
		set { this.objectReferences = value; }
	}
	
	[SerializeField]
	private int id;
	[SerializeField]
	private int backgroundColorId;
	[SerializeField]
	private TextID heroName;
	[SerializeField]
	private string analyticsTag;
	[SerializeField, DisplayAsParent]
	private AnimatorOverrideControllerReference overrideController;
	
	[SerializeField]
	private Head head = new Head();
	[SerializeField]
	private Chest chest =  new Chest();
	[SerializeField]
	private Arm rightArm = new Arm();
	[SerializeField]
	private Arm leftArm = new Arm();
	[SerializeField]
	private Leg rightLeg = new Leg();
	[SerializeField]
	private Leg leftLeg = new Leg();
	
	/// <summary>
	/// Public fields are serialized by Unity just like the private SerializeField ones.
	/// </summary>
	public StoreProduct UnlockableItem;
	
	public TextureReference characterTexture;
	public TextureReference headIconDefault;
	public TextureReference headIconSelected;
	public TextureReference mashlabPortraitAvailable;
	public TextureReference mashlabPortraitLocked;
	public TextureReference mashlabPortraitSelected;
	public TextureReference nameplateTexture;
	public TextureReference portrait;
	public TextureReference specialMoveButtonImage;
	
	public string fuseImageKey = string.Empty;
	
	[SerializeField]
	private GameObjectRef specialInputPrefab;
	
	private List<GameObject> objectReferences;
}
