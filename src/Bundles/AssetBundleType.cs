namespace Bundles
{
	/// <summary>
	/// What a bundle holds.
	/// </summary>
	public enum AssetBundleType
	{
		Products
	}
}
