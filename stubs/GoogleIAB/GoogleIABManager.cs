// Stand-in for the Prime31 Google IAB event manager: the billing answers arrive on a later frame, as from the store.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	/// <summary>
	/// Never raised here, though the store raises it when a query fails.
	/// </summary>
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	static GoogleIABManager _instance;
	readonly Queue<Action> _pending = new Queue<Action>();

	static void post(Action raise)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<GoogleIABManager>();
		}
		_instance._pending.Enqueue(raise);
	}

	internal static void raiseBillingSupported()
	{
		post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
	}

	internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
	}

	internal static void raisePurchaseSucceeded(GooglePurchase purchase)
	{
		post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
	}

	internal static void raisePurchaseFailed(string error)
	{
		post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error); });
	}

	void Update()
	{
		for (int n = _pending.Count; n > 0; n--)
		{
			_pending.Dequeue()();
		}
	}
}
