// Stands in for Prime31's GoogleSkuInfo (a product's store listing).
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string title = string.Empty;
		public string price = string.Empty;
		public string priceCurrencyCode = string.Empty;
		public string productId;
	}
}
