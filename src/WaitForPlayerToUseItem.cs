/// <summary>
/// Done when the player uses an item of the given SubItemType value (CombatHUDScreen dispatches
/// "OnUseItem").
/// </summary>
public class WaitForPlayerToUseItem : WaitForEvent
{
	public WaitForPlayerToUseItem(int itemType) : base("OnUseItem", itemType)
	{
	}
}
