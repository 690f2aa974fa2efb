// Stands in for the object-pool plug-in's PoolableObject: marks a prefab whose copies the pool keeps.
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
	/// <summary>The prefab this copy was made from (set by the pool).</summary>
	internal GameObject prefab;
}
