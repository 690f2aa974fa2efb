/// <summary>
/// Sets the three item slots of the fight loadout by product id (-1 leaves a slot empty).
/// </summary>
public class SetLoadoutItems : GameAction
{
	private int[] loadout;

	public SetLoadoutItems(int firstItemID, int secondItemID, int thirdItemID)
	{
		loadout = new int[] { firstItemID, secondItemID, thirdItemID };
	}

	public override void DoAction()
	{
		Manager<InventoryManager>.Instance.SetLoadoutItems(loadout);
		ActionDone();
	}
}
