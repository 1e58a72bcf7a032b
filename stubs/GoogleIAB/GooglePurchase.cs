// Stand-in for the Prime31 Google IAB purchase record.

public class GooglePurchase
{
	public string packageName { get; private set; }
	public string productId { get; private set; }

	internal GooglePurchase(string packageName, string productId)
	{
		this.packageName = packageName;
		this.productId = productId;
	}
}
