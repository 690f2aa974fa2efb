/// <summary>
/// Bones of the character rig, named as their transforms.
/// </summary>
public enum CharacterBone
{
	None,
	RigCharacter_Bone_Head,
	RigCharacter_Bone_SpineC,
}
