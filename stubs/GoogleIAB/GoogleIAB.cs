// Stand-in for the Prime31 Google IAB plugin: billing is never paid here.
using System.Collections.Generic;

public class GoogleIAB
{
	// Set only by tests: makes purchaseProduct succeed. Nothing in the program sets it.
	public static bool testPurchasesSucceed;

	public static void init(string publicKey)
	{
		GoogleIABManager.raiseBillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			// Every sku costs 0.99, unlike the store's own prices.
			skuInfos.Add(new GoogleSkuInfo(sku, "0.99", sku, sku));
		}
		GoogleIABManager.raiseQueryInventorySucceeded(new List<GooglePurchase>(), skuInfos);
	}

	public static void purchaseProduct(string sku)
	{
		if (testPurchasesSucceed)
		{
			GoogleIABManager.raisePurchaseSucceeded(new GooglePurchase(string.Empty, sku));
		}
		else
		{
			GoogleIABManager.raisePurchaseFailed("Billing unavailable: purchase of " + sku + " not made");
		}
	}

	public static void consumeProduct(string sku)
	{
	}
}
