/// <summary>
/// Holds one tutorial step ID, which is -1 on construction.
/// </summary>
public class TutorialSave 
{
	public int TutorialStepID;

	public TutorialSave()
	{
		TutorialStepID = -1;
	}

}
