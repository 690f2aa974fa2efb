using System;
using UnityEngine;

/// <summary>
/// A comic strip of a story: its prefab, shown by ComicStripScreen, and its node's place on the
/// level map.
/// </summary>
[Serializable]
public class Cinematic
{
	public Vector2 position;
	public GameObjectRef storyPrefab = new GameObjectRef();
}
