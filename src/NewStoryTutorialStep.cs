/// <summary>
/// Step that waits for story 4 to unlock, then removes hand visual 1.
/// </summary>
public class NewStoryTutorialStep : TutorialStep
{
	public NewStoryTutorialStep(int stepID) : base( stepID )
	{ }

	public override void Init()
	{
		base.Init();
		actionList.Add( new WaitForStoryToUnlock(4) );
		actionList.Add( new RemoveVisualOnUI( 1 ) );
	}
}
