using UnityEngine;

/// <summary>
/// A prefab by its Resources path.
/// </summary>
[System.Serializable]
public class GameObjectRef : UWeakReference<GameObject>
{
}
