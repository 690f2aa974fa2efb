/// <summary>
/// Bones of the character rig, named as their transforms.
/// </summary>
public enum CharacterBone
{
	None,
	RigCharacter_Bone_Head,
	RigCharacter_Bone_SpineC,
	RigCharacter_Bone_L_UpperArm,
	RigCharacter_Bone_R_UpperArm,
	RigCharacter_Bone_L_Thigh,
	RigCharacter_Bone_R_Thigh,
}
