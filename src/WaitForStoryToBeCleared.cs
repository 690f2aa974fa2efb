/// <summary>
/// Done once every level of the story is cleared at the difficulty of the medal (Bronze is Easy,
/// Silver Normal, Gold Hard).
/// </summary>
public class WaitForStoryToBeCleared : WaitForCondition
{
	private int storyID;
	private LevelManager.Medal medal;

	public WaitForStoryToBeCleared(int storyID, LevelManager.Medal medal)
	{
		this.storyID = storyID;
		this.medal = medal;
	}

	protected override bool IsMet()
	{
		return Manager<LevelManager>.Instance.GetStory(storyID).IsClearedAtDifficulty((int)medal);
	}
}
