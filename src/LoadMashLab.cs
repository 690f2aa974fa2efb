/// <summary>
/// Loads the mash lab menu.
/// </summary>
public class LoadMashLab : GameAction
{
	public override void DoAction()
	{
		Manager<LevelManager>.Instance.LoadMenu(typeof(MashLabScreen));
		ActionDone();
	}
}
