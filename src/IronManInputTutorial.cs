/// <summary>
/// Tutorial with a single IronManInputStep, whose config key is "tutorial_ironman".
/// </summary>
public class IronManInputTutorial : Tutorial
{
	public IronManInputTutorial(ETutorials tutorialID) : base( tutorialID )
	{}

	public override void CreateStepList()
	{
		base.CreateStepList();
		stepList.Add( new IronManInputStep( 0 ));

	}

	public override string GameConfigKey
	{
		get
		{
			return "tutorial_ironman";
		}
	}

}
