// Stand-in for Prime31's GooglePurchase: a bought product in the billing inventory.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; private set; }

		public GooglePurchase(string productId)
		{
			this.productId = productId;
		}
	}
}
