using UI;

/// <summary>
/// Selects a story's level at a difficulty and loads its fight behind the transition, as the item
/// loadout does.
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
		UIManager.OnShowedView += OnTransitionInDone;
		TransitionModal.ShowTransition();
	}

	private void OnTransitionInDone(IView screen, IViewInfo viewInfo)
	{
		if(screen is TransitionModal)
		{
			UIManager.OnShowedView -= OnTransitionInDone;
			Manager<LevelManager>.Instance.LoadSelectedLevel();
			ActionDone();
		}
	}

	public override void Dispose()
	{
		UIManager.OnShowedView -= OnTransitionInDone;
	}
}
