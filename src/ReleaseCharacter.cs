/// <summary>
/// Releases a hero held back from the game until now.
/// </summary>
public class ReleaseCharacter : GameAction
{
	private int characterID;

	public ReleaseCharacter(int characterID)
	{
		this.characterID = characterID;
	}

	public override void DoAction()
	{
		Manager<CharacterManager>.Instance.ReleaseCharacter(characterID);
		ActionDone();
	}
}
