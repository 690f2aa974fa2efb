/// <summary>
/// The saved stock of one item product.
/// </summary>
[System.Serializable]
public class ItemState
{
	public int amount;
}
