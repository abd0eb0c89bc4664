// Stand-in for Prime31 Google billing: billing is supported, the inventory lists the products asked for with no purchases, every purchase is cancelled.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	private const int UserCancelled = 1;

	public static void init(string publicKey)
	{
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			products.Add(new GoogleSkuInfo { productId = sku, title = sku, price = string.Empty, description = string.Empty });
		}
		GoogleIABManager.InventoryReceived(new List<GooglePurchase>(), products);
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("[GoogleIAB] purchase of " + sku + " cancelled");
		GoogleIABManager.PurchaseFailed("User cancelled", UserCancelled);
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
	}
}
