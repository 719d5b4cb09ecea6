// Stand-in for Prime31's GoogleSkuInfo: a product offered by the billing inventory.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId { get; private set; }

		public GoogleSkuInfo(string productId)
		{
			this.productId = productId;
		}
	}
}
