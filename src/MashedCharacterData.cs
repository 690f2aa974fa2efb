/// <summary>
/// Serializable record of a mixed character: a head level plus one id per body slot. CopyFrom and
/// Compare each work on all seven ints field by field, so a copy shares no state with its source.
/// </summary>
[System.Serializable]
public class MashedCharacterData
{
	public int headLevel;
	public int headId;
	public int chestId;
	public int rightArmId;
	public int leftArmId;
	public int rightLegId;
	public int leftLegId;
	
	public MashedCharacterData()
	{}
	
	/// <summary>
	/// Puts the same value in every field; for example, 3 gives headLevel 3 and all six ids 3.
	/// </summary>
	public MashedCharacterData(int index)
	{
		this.headLevel = index;
		this.headId = index;
		this.chestId = index;
		this.rightArmId = index;
		this.leftArmId = index;
		this.rightLegId = index;
		this.leftLegId = index;
	}
	
	public void CopyFrom(MashedCharacterData aMashDef)
	{
		this.headLevel = aMashDef.headLevel;
		this.headId = aMashDef.headId;
		this.chestId = aMashDef.chestId;
		this.rightArmId = aMashDef.rightArmId;
		this.leftArmId = aMashDef.leftArmId;
		this.rightLegId = aMashDef.rightLegId;
		this.leftLegId = aMashDef.leftLegId;
	}
	
	/// <summary>
	/// True only when all seven fields match; a null argument throws.
	/// </summary>
	public bool Compare(MashedCharacterData mashDef)
	{
		return this.headLevel == mashDef.headLevel &&
			this.headId == mashDef.headId &&
			this.chestId == mashDef.chestId &&
			this.rightArmId == mashDef.rightArmId &&
			this.leftArmId == mashDef.leftArmId &&
			this.rightLegId == mashDef.rightLegId &&
			this.leftLegId == mashDef.leftLegId;
	}
}
