/// <summary>
/// Tutorial with a single GrootInputStep, whose config key is "tutorial_groot".
/// </summary>
public class GrootInputTutorial : Tutorial
{
	public GrootInputTutorial(ETutorials tutorialID) : base( tutorialID )
	{}

	public override void CreateStepList()
	{
		base.CreateStepList();
		stepList.Add( new GrootInputStep( 0 ));

	}

	public override string GameConfigKey
	{
		get
		{
			return "tutorial_groot";
		}
	}

}
