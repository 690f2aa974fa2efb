// Stands in for Prime31's GooglePurchase (a completed Google Play purchase).
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}
}
