/// <summary>
/// Plays the intro cinematic of the story.
/// </summary>
public class PlayCinematic : GameAction
{
	private int storyID;

	public PlayCinematic(int storyID)
	{
		this.storyID = storyID;
	}

	public override void DoAction()
	{
		LevelManager.CinematicToPlay = Manager<LevelManager>.Instance.GetStory(storyID).intro;
		Manager<LevelManager>.Instance.PlayCinematic();
		ActionDone();
	}
}
