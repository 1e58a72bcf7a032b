// Stand-in for the Prime31 Google IAB product details.

public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }
	public string title { get; private set; }
	public string description { get; private set; }

	internal GoogleSkuInfo(string productId, string price, string title, string description)
	{
		this.productId = productId;
		this.price = price;
		this.title = title;
		this.description = description;
	}
}
