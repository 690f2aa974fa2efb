/*
 * The main tutorial lists four steps with IDs 0 to 3: intro, mash lab, second fight and theater,
 * under config key "tutorial_main".
 */
using System;

public class MainTutorial : Tutorial
{
	public MainTutorial(ETutorials tutorialID) : base( tutorialID )
	{}

	public override void CreateStepList()
	{
		base.CreateStepList();
		stepList.Add( new IntroTutorialStep( 0 ));
		stepList.Add( new MashLabTutorialStep( 1 ));
		stepList.Add( new SecondFightTutorialStep( 2 ));
		stepList.Add( new TheaterTutorialStep( 3 ));
	}

	protected override void BeginTutorial()
	{
		// The preloaded zone is cleared only when tutorials are enabled and a step is left to run;
		// with four steps, currentStepID 4 skips the clear.
		if(Manager<TutorialManager>.Instance.tutorialEnabled && currentStepID < stepList.Count)
		{
			Manager<FuseManager>.Instance.ClearPreloadedZone();
		}

		base.BeginTutorial();
	}

	public override string GameConfigKey
	{
		get
		{
			return "tutorial_main";
		}
	}

}
