/*
 * Points the player to the theater button on the level screen. Back and all nodes are restored
 * once TheaterPrompt opens.
 */
using UI;

public class TheaterTutorialStep : TutorialStep
{
	public TheaterTutorialStep(int stepID) : base( stepID )
	{
	}

	public override void Init()
	{
		base.Init();

		actionList.Add( new WaitForEvent( "LevelScreenInitDone" ) );
		actionList.Add( new DisableButton( typeof(LevelScreen), new string[]{"BtnBack"}, true ) );
		// Passing -1 here is undone by EnableAllNodes after TheaterPrompt opens, together with
		// BtnBack being enabled again.
		actionList.Add( new CallFunction( UIManager.GetInstance<LevelScreen>, "DisableAllNodesExceptOne", -1 ) );
		actionList.Add( new AddVisualOnUI( typeof(LevelScreen), "BtnTheater", Manager<TutorialManager>.Instance.handTap, 1 ) );
		actionList.Add( new WaitForScreenToOpen( typeof(TheaterPrompt) ) );
		actionList.Add( new EnableButton( typeof(LevelScreen), new string[]{"BtnBack"}, true ) );
		actionList.Add( new CallFunction( UIManager.GetInstance<LevelScreen>, "EnableAllNodes" ) );

		actionList.Add(new RemoveVisualOnUI(1) );
	}
}
