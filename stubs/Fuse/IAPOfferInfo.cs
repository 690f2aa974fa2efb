// Stands in for the Fuse SDK's FuseMisc.IAPOfferInfo (an in-app purchase offer the player accepted).
namespace FuseMisc
{
	public class IAPOfferInfo
	{
		public string ProductId;
	}
}
