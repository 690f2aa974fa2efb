/// <summary>
/// Releases an item unlock product: the heroes its items belong to are released, so the items come
/// into play with them.
/// </summary>
public class ReleaseItemUnlock : GameAction
{
	private int productID;

	public ReleaseItemUnlock(int productID)
	{
		this.productID = productID;
	}

	public override void DoAction()
	{
		StoreProduct itemUnlock = Manager<StoreManager>.Instance.GetProductByUniqueID(productID);
		for(int i = 0; i < itemUnlock.products.Length; i++)
		{
			if(itemUnlock.products[i].heroID != -1)
				Manager<CharacterManager>.Instance.ReleaseCharacter(itemUnlock.products[i].heroID);
		}
		ActionDone();
	}
}
