/*
 * Paywall screen that buys the current episode product, then refreshes store data and closes once
 * the caller's delegate has run. OnButtonBuy routes the purchase results to this instance's
 * handlers, and only success has any effect beyond logging.
 */
using UnityEngine;
using Galnovo;

public class PaywallUI : GameUI 
{
	public delegate void OnPurchase();
	OnPurchase m_delegate;

	public OnPurchase @delegate
	{
		get { return m_delegate; }
		set { m_delegate = value;}
	}
	
	public void OnButtonBuy()
	{
		Debug.Log("Entering Paywall");
		
		string id = ActionCheckInApp.episodeInApp.ProductId;
		
		// These assignments replace whatever handlers InAppManager held before, so the most recent
		// paywall receives the results.
		InAppManager.Instance.OnPurchaseSucceed = new AInAppService.PurchaseDelegate(this.PurchaseOk);
		InAppManager.Instance.OnPurchaseFailed = new AInAppService.PurchaseDelegate(this.PurchaseFailed);
		InAppManager.Instance.OnPurchaseCancelled = new AInAppService.PurchaseDelegate(this.PurchaseCancelled);
		InAppManager.Instance.PurchaseProduct(id, null);
	}
	
	private void PurchaseOk(string id)
	{
		// Every InApp resource's product id is sent for fresh store info before the delegate runs.
		QueryInventory();
		
		if(m_delegate != null)
		{
			Debug.Log(m_delegate.ToString());
			m_delegate();
			
			Debug.Log("Purchase completed!");
			// The screen closes only when a delegate was set; otherwise it stays open after a
			// successful purchase.
			Pop(false);
		}
		else
			Debug.Log("Error, the delegate is null");
		
	}
	
	private void PurchaseFailed(string id)
	{
		Debug.Log("Failed to buy " + id);
	}
	
	private void PurchaseCancelled(string id)
	{
		Debug.Log("Purchase " + id + " was cancelled");
	}
	
	public void QueryInventory()
	{
		Debug.Log("QueryInventory()");
		Object[] objs = LoadFreezeChecker.ResourcesLoadAll("InApp",typeof(Galnovo.InAppElement));
		string[] array = new string[objs.Length];

		for (int i = 0 ; i < objs.Length ; ++i)
		{
			InAppElement inapp = (InAppElement)objs[i];
			array[i] = inapp.ProductId;
			Debug.Log(array[i]);
		}
		
		InAppManager.Instance.CollectStoreInfo(array);
	}
}
