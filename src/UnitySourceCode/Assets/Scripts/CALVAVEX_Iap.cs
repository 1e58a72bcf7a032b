using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/*
* Testing in-app purchase
* 		make sure to read in the manual: unity - purchasing
* 
* 		More info: 
* 		http://developer.android.com/google/play/billing/billing_testing.html#billing-testing-static
* 
* 		Use following id's to buy in test mode:
* 		android.test.purchased
* 		android.test.canceled
* 		android.test.refunded
* 		android.test.item_unavailable
* 
* 		If an unexpected error occurs, use the standard testing product:
* 		android.test.purchased
* 
* 		Make sure all referenced purchase products (BILLING) are signed 
* 		APK's, they will not work on1nd debug (also below)
*/
public class CALVAVEX_Iap : MonoBehaviour {
	/// <summary>
	/// Blocks overlapping purchases. It is set in Purchase and cleared only by
	/// EReleaseIsPendingTransaction, 0.5 s after a success or failure result.
	/// </summary>
	private static bool _isPendingTransaction = false;
	private static string[] _productSKUs;
	private static string[] _productPrices;
	private static string _AndroidPublicKey;

	public static void Initialize(string[] productSKUs, string AndroidPublicKey)
	{
		_productSKUs = productSKUs;
		// Prices run parallel to the SKUs by index. "?" marks a price not yet received from the
		// inventory query.
		_productPrices = new string[_productSKUs.Length];
		for (int i = 0; i < _productPrices.Length; i++) {
			_productPrices[i] = "?";
		}
		_AndroidPublicKey = AndroidPublicKey;
		
		
		// Must come before ReInitInTime, which starts its coroutine on instance.
		CreateInstance();
		
		// With no network, billing setup is skipped and retried after 20 s.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
		    Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {

			Debug.Log ("iAp: CALVAVEX_Iap.Initialize()");
			
			initilized = false;
			// Retries call RemoveEvents before Initialize, so these four handlers are attached
			// once per attempt.
			SetEvents();
			
			GoogleIAB.init(AndroidPublicKey);
			// Inventory for the SKUs is queried only once billing is reported supported.
			GoogleIABManager.billingSupportedEvent += () => {
				GoogleIAB.queryInventory(productSKUs);
			};
		} else {
			ReInitInTime(20f);
		}
		
		
		Cancel();
	}
	
	public static void Cancel() {

	}

	/**
	 * Triggers Google buy event
	 */				
	/*
	 * sku:	Product id, should be the same in Developer Console and CALVAVEX_Iap.productSKUs
	 * purchaseOkCallback: handler method for when the purchase was successful
	 * purchaseFailCallback:  handler method for when the purchase failed
	 */
	private static System.Action mPurchase_onPurchaseOk;
	private static System.Action mPurchase_onPurchaseFail;
	private static string mPurchase_targetSku;
	public static void Purchase(string sku, 
		Action OnPurchaseOk,
		Action OnPurchaseFail
	) {
		if (isAvailable()) {

			// A second purchase while one is pending is dropped, and neither callback runs.
			if (_isPendingTransaction) {
				Debug.Log("Another purchase is currently pending, please wait");
				return;
			} else{
				Cancel();
				_isPendingTransaction = true;
			}
			
			mPurchase_onPurchaseOk = OnPurchaseOk;
			mPurchase_onPurchaseFail = OnPurchaseFail;
			// The OK callback runs only when the returned productId equals this SKU.
			mPurchase_targetSku = sku;
			Debug.Log("iAp: GoogleIAB.purchaseProduct(\""+sku+"\");");
			GoogleIAB.purchaseProduct(sku);
		} else {
			Debug.Log("iAp: IAP not available");
			// Runs synchronously, before Purchase returns. The fail callback must not be null
			// here.
			OnPurchaseFail();
		}
	}

	/**
	 * Return localized price
	 */
	 
	public static string GetPriceString( string sku) {
		if (isAvailable()) {
			int i = Array.IndexOf(_productSKUs, sku);
			// "?" covers an unknown SKU, a price not yet received, and billing not available.
			if (i != -1 && i < _productPrices.Length) {
				return _productPrices[i];
			} else {
				return "?";
			}
		} else {
			return "?";
		}
	}

	/**
	 * Return if Google really supports billing
	 */
	static bool pluginSupportGoogle = false;
	/// <summary>
	/// Becomes true only after a successful inventory query, not when init is called.
	/// </summary>
	public static bool isAvailable() {
		return pluginSupportGoogle;
	}

	/**
	 * 	Returns true if there is pending transaction
	 */
	 
	public static bool isPending() {
		return _isPendingTransaction;
	}

	/*
	 * Because Apple's not all they're made out to be, and needs a restore button to recover purchases of 
	 * like an idiot, we need extra code here to restore purchases.
	 */
	
	// Internal variable to store the callbacks
	static List<string> restoreSkus = new List<string>();
	static List<System.Action> restoreCalls = new List<System.Action>();	
	
	// Call in advance to set callback for restored items
	public static void RestoreRegister(string skuId, System.Action onRestoredCall){
		// Index i of restoreSkus pairs with index i of restoreCalls. Duplicate SKUs are kept as
		// separate entries.
		restoreSkus.Add (skuId);
		restoreCalls.Add (onRestoredCall);
	}
	
	// Call in runtime when pressed Restore purchases button
	public static void RestorePurchases(){
	}

	/**
	 * 	Private section, don't change anything here if you don't trust yourself :)
	 */

	private static void SetEvents() {

		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;

		GoogleIABManager.queryInventorySucceededEvent += OnProductListReceived;
		GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailedEvent;
	}

	private static void RemoveEvents() {
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;

		GoogleIABManager.queryInventorySucceededEvent -= OnProductListReceived;
		GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailedEvent;
	}

	private static void DestroyEventTargets() {
		mPurchase_onPurchaseOk = null;
		mPurchase_onPurchaseFail = null;
		mPurchase_targetSku = null;
	}

	static void OnPurchaseSuccessful(GooglePurchase purchase) {
		Debug.Log("OnPurchaseSuccessful: "+purchase.packageName+", "+purchase.productId + ", target SKU: "+mPurchase_targetSku );

		// A result for a different SKU leaves the stored callbacks in place, but still consumes
		// the product and releases the pending flag.
		if (purchase.productId == mPurchase_targetSku) {
			Debug.Log("OnPurchaseSuccessful: YES SKU AND productID match" );
			if (mPurchase_onPurchaseOk != null){
				mPurchase_onPurchaseOk();
			}
			DestroyEventTargets();
		}
		// Every purchased product is consumed, matched or not, so each SKU can be bought again.
		GoogleIAB.consumeProduct(purchase.productId);
		instance.StartCoroutine (instance.EReleaseIsPendingTransaction());
		
	}
		
	
	
	static void OnProductListReceived(List<GooglePurchase> androidProducts, List<GoogleSkuInfo> androidSkuList){
		Debug.Log("iAp: RECEIVED INVENTORY: PRODUCTS: " + androidProducts.Count + ", SKU: " + androidSkuList.Count);
		
		// Stops the retry loop at its next check.
		initilized = true;
		foreach(GoogleSkuInfo p in androidSkuList)
		{
			int i = Array.IndexOf(_productSKUs, p.productId);
			if (i != -1) {
				// Prices for SKUs not passed to Initialize are ignored.
				_productPrices[i] = p.price;
			}
			Debug.Log("- GoogleSkuInfo: "+p.productId + ", "+p.price );
		}

		pluginSupportGoogle = true;
	}
	
	
	static void OnProductListRequestFailedEvent(string error = ""){
		Debug.Log("iAp: OnProductListRequestFailedEvent " + error);
		ReInitInTime (20f);
	}
	
	
	static void OnPurchaseFailed(string error){
		Debug.Log("iAp > OnPurchaseFailed");
		
		Debug.Log("OnPurchaseFailed: " + error);
		if (mPurchase_targetSku != null) {
			GoogleIAB.consumeProduct(mPurchase_targetSku);
		}
		if (mPurchase_onPurchaseFail != null){
			// The pending flag is still set during this callback, so a Purchase started from
			// inside it is refused.
			mPurchase_onPurchaseFail();
		}
		
		DestroyEventTargets();

		Debug.Log("iAp > finished failing");
		instance.StartCoroutine (instance.EReleaseIsPendingTransaction());
	}

	//Handles all "behavior" related methods, delays & releases etc
	private static CALVAVEX_Iap instance = null;
	private static void CreateInstance() {
		if (instance == null) {
			GameObject g = new GameObject("CALVAVEX_Iap");
        	DontDestroyOnLoad(g);
        	instance = g.AddComponent<CALVAVEX_Iap>();
		}
	}
	
	//if not initialized - reInit after x secs
	private static bool initilized = false;
	private static bool isReInitInTime = false;
	private static float tReInit = 30.0f;
	/// <summary>
	/// Only one retry coroutine runs at a time. A later call only changes the delay it waits on
	/// next.
	/// </summary>
	private static void ReInitInTime( float time ) {
		tReInit = time;
		if (!isReInitInTime) {
			instance.StartCoroutine (instance.IReInitialise());
		}
		isReInitInTime = true;
	}	
	
	private IEnumerator IReInitialise() {
		yield return new WaitForSeconds( tReInit );
		
		if (!initilized) {
			Debug.Log("iAp: ReInitInTime iAP AGAIN IN "+tReInit + " s");			
			RemoveEvents();
			// Uses the stored SKUs and key. If Initialize calls ReInitInTime again, that does
			// nothing, because isReInitInTime is still true. The loop repeats every tReInit
			// seconds until inventory arrives.
			Initialize((CALVAVEX_Iap._productSKUs), CALVAVEX_Iap._AndroidPublicKey);
			StartCoroutine (IReInitialise());
		} else {
			isReInitInTime = false;
		}
	}
	
	IEnumerator EReleaseIsPendingTransaction() {
		// The release waits 0.5 s rather than happening at once, so a purchase started in that
		// window is still refused.
		yield return StartCoroutine (CoroutineTools.WaitForRealSeconds (0.5f));
		
		_isPendingTransaction = false;
		Debug.Log("delayed _isPendingTransaction is now false");
	}

}
