using UnityEngine;

/// <summary>
/// A level-map node that plays its cinematic again when picked.
/// </summary>
public class CinematicNode : Node
{
	[HideInInspector]
	public Cinematic cinematic;

	protected override void OnSelect()
	{
		LevelManager.CinematicToPlay = cinematic;
		Manager<LevelManager>.Instance.PlayCinematic();
	}
}
