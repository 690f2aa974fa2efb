/// <summary>
/// Selects a story's level at a difficulty and loads its fight.
/// </summary>
public class LoadFight : GameAction
{
	private int storyID;
	private int levelIndex;
	private LevelManager.Difficulty difficulty;

	public LoadFight(int storyID, int levelIndex, LevelManager.Difficulty difficulty)
	{
		this.storyID = storyID;
		this.levelIndex = levelIndex;
		this.difficulty = difficulty;
	}

	public override void DoAction()
	{
		LevelManager levelManager = Manager<LevelManager>.Instance;
		levelManager.story = levelManager.GetStory(storyID);
		levelManager.selectedDifficulty = difficulty;
		levelManager.SetSelectedLevel(levelManager.story.levels[levelIndex]);
		levelManager.LoadSelectedLevel();
		ActionDone();
	}
}
