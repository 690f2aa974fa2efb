/// <summary>
/// Unlocks the story for good, with its unlock animation to play, and saves the progress.
/// </summary>
public class UnlockStory : GameAction
{
	private int storyID;

	public UnlockStory(int storyID)
	{
		this.storyID = storyID;
	}

	public override void DoAction()
	{
		HeroStory story = Manager<LevelManager>.Instance.GetStory(storyID);
		story.HasBeenPreviouslyUnlocked = true;
		story.MustPlayUnlockAnim = true;
		Manager<LevelManager>.Instance.Save();
		ActionDone();
	}
}
