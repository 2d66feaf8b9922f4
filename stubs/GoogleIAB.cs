// Stand-in for the Google Play billing plugin, not the real service: called members only. It
// answers in the next frame, as the store would, and unpaid: every purchase fails, unless a test's
// own call put the product in paidForTest.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string packageName;
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void billingSupported() => Engine.Later(() => billingSupportedEvent?.Invoke());
	internal static void queryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) => Engine.Later(() => queryInventorySucceededEvent?.Invoke(p, s));
	internal static void purchaseSucceeded(GooglePurchase p) => Engine.Later(() => purchaseSucceededEvent?.Invoke(p));
	internal static void purchaseFailed(string error) => Engine.Later(() => purchaseFailedEvent?.Invoke(error));
}

public static class GoogleIAB
{
	/// <summary>Products that a test marks as paid; nothing else puts one here.</summary>
	public static readonly HashSet<string> paidForTest = new HashSet<string>();
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		Debug.Log("[billing] started");
		GoogleIABManager.billingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log($"[billing] inventory: {owned.Count} owned of {skus.Length} products");
		var info = new List<GoogleSkuInfo>();
		foreach (string s in skus)
			info.Add(new GoogleSkuInfo { productId = s });
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(owned), info);
	}

	public static void purchaseProduct(string sku)
	{
		if (!paidForTest.Contains(sku))
		{
			Debug.Log($"[billing] purchase of {sku} refused: not paid");
			GoogleIABManager.purchaseFailed("not paid");
			return;
		}
		var p = new GooglePurchase { packageName = "game", productId = sku };
		owned.Add(p);
		Debug.Log($"[billing] purchase of {sku} paid");
		GoogleIABManager.purchaseSucceeded(p);
	}
}
