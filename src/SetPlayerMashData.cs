/// <summary>
/// Gives the player the mash made only of the given hero's parts.
/// </summary>
public class SetPlayerMashData : GameAction
{
	private int heroID;

	public SetPlayerMashData(int heroID)
	{
		this.heroID = heroID;
	}

	public override void DoAction()
	{
		Manager<CombatManager>.Instance.playerMashData = Manager<CharacterManager>.Instance.GetMash(heroID);
		ActionDone();
	}
}
