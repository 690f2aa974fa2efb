// Stands in for Prime31's GoogleIAB plug-in (Android in-app billing). No store is reached: billing
// is supported, the inventory holds the asked products unpriced and unbought, and a purchase is
// cancelled unless a test sets TestPurchaseSucceeds.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

		/// <summary>Set only by tests: purchases then succeed.</summary>
		public static bool TestPurchaseSucceeds;

		public static void init(string publicKey)
		{
			GoogleIABManager.Post(GoogleIABManager.OnBillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			var purchases = new List<GooglePurchase>();
			var skuInfos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				skuInfos.Add(new GoogleSkuInfo { productId = sku });
			}
			GoogleIABManager.Post(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, skuInfos));
		}

		public static void purchaseProduct(string sku)
		{
			if (TestPurchaseSucceeds)
			{
				var purchase = new GooglePurchase { productId = sku };
				GoogleIABManager.Post(() => GoogleIABManager.OnPurchaseSucceeded(purchase));
			}
			else
			{
				GoogleIABManager.Post(() => GoogleIABManager.OnPurchaseFailed("BILLING_RESPONSE_RESULT_USER_CANCELED", BILLING_RESPONSE_RESULT_USER_CANCELED));
			}
		}
	}
}
