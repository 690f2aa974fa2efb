/// <summary>
/// What a store product grants when awarded.
/// </summary>
public enum StoreProductType
{
	Hero,
	Item,
	ItemUnlock,
	ValuePack
}
