/// <summary>
/// Tutorial with a single SpiderManInputStep, whose config key is "tutorial_spiderman".
/// </summary>
public class SpiderManInputTutorial : Tutorial
{
	public SpiderManInputTutorial(ETutorials tutorialID) : base( tutorialID )
	{}

	public override void CreateStepList()
	{
		base.CreateStepList();
		stepList.Add( new SpiderManInputStep( 0 ));

	}
	public override string GameConfigKey
	{
		get
		{
			return "tutorial_spiderman";
		}
	}
}
