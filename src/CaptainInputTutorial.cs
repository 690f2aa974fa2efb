/// <summary>
/// Tutorial with a single CaptainInputStep, whose config key is "tutorial_captainamerica".
/// </summary>
public class CaptainInputTutorial : Tutorial
{
	public CaptainInputTutorial(ETutorials tutorialID) : base( tutorialID )
	{}

	public override void CreateStepList()
	{
		base.CreateStepList();
		stepList.Add( new CaptainInputStep( 0 ));

	}

	public override string GameConfigKey
	{
		get
		{
			return "tutorial_captainamerica";
		}
	}

}
