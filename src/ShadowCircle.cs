using UnityEngine;

/// <summary>
/// Shadow circle.
/// </summary>
public class ShadowCircle : MonoBehaviour
{
    /// <summary>
    /// The spine c.
    /// </summary>
    private Transform SpineC;

    /// <summary>
    /// The ground position.
    /// </summary>
    private float GroundPos;

	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start()
    {
        // Needs a sibling bone with this exact name under the parent; if it is absent, the chained
        // .transform throws.
        SpineC = transform.parent.FindChild("RigCharacter_Bone_SpineC").transform;
        // The ground height is read once, so a parent that moves vertically later will not shift
        // the shadow.
        GroundPos = transform.parent.position.y;
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {
        if (SpineC == null)
            return;

        Vector3 newPos = SpineC.position;
        newPos.y = GroundPos + 0.005f;

        // The shadow shrinks as the spine rises. At 1 unit above ground the scale is 1.75 - 0.5 =
        // 1.25. From 3.5 units up the scale reaches zero or below.
        float newScale = 1.75f - Mathf.Abs(newPos.y - SpineC.position.y) * 0.5f;

        transform.position = newPos;
        transform.localScale = Vector3.one * newScale;
    }
}
