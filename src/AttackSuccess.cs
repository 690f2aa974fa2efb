using UnityEngine;

/// <summary>
/// Attack success.
/// </summary>
public class AttackSuccess
{
    #region Member Fields

	/// <summary>
	/// The bone of the target
	/// </summary>
    public CharacterBone mTargetBone;

	/// <summary>
	/// Initializes a new instance of the <see cref="AttackSuccess"/> class.
	/// </summary>
	/// <param name="aTargetBone">A target bone.</param>
    public AttackSuccess (CharacterBone aTargetBone)
	{
        // Carries which bone was hit to the OnMouseDownAction subscriber.
        mTargetBone = aTargetBone;
	}

    #endregion

}
