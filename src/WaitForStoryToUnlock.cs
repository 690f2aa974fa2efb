/// <summary>
/// Done once the story is unlocked.
/// </summary>
public class WaitForStoryToUnlock : WaitForCondition
{
	private int storyID;

	public WaitForStoryToUnlock(int storyID)
	{
		this.storyID = storyID;
	}

	protected override bool IsMet()
	{
		return Manager<LevelManager>.Instance.GetStory(storyID).IsUnlocked();
	}
}
