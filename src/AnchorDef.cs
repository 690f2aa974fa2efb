using UnityEngine;

/// <summary>
/// The fight's anchors in a level scene: where each fighter stands and spawns.
/// </summary>
public class AnchorDef : MonoBehaviour
{
	public Transform bottomLeft;
	public Transform bottomRight;
	public Transform spawnLeft;
	public Transform spawnRight;
}
