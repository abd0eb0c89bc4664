using UnityEngine;
using System.Collections.Generic;

namespace Galnovo
{
	/// <summary>
	/// Google Play InApp provider.
	/// </summary>
	public class GooglePlayInAppService : AInAppService
	{
		/// <summary>
		/// The key.
		/// </summary>
		private string m_key = string.Empty;

		/// <summary>
		/// The p previous purchases.
		/// </summary>
		private List<GooglePurchase> pPreviousPurchases = new List<GooglePurchase>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Galnovo.GooglePlayInAppService"/> class.
		/// </summary>
		/// <param name="pProductIds">P product identifiers.</param>
		public GooglePlayInAppService (string[] pProductIds) : base(pProductIds)
		{
			UnityEngine.Debug.Log("[GGPInApp] constructor");
			GoogleIABManager.billingSupportedEvent += BillingSupported;
			GoogleIABManager.queryInventorySucceededEvent += ProductListReceived;
			GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent += ConsumePruchaseFailed;

			if(EntryPoint.m_keyElement != null)
			{
				this.m_key = EntryPoint.m_keyElement.Key;
				UnityEngine.Debug.Log("[GGPInApp] Google key loaded");
			}
			else
			{
				UnityEngine.Debug.Log("[GGPInApp] The key could not be loaded");
				this.m_key = string.Empty;
			}

		}

		/// <summary>
		/// Finalizer, disposes the instance if not already done.
		/// </summary>
		~GooglePlayInAppService()
		{
			if(!_hasBeenDisposed)
				Dispose();
		}

		/// <summary>
		/// Sent the base dispose and remove events registration
		/// </summary>
		override public void Dispose()
		{
			UnityEngine.Debug.Log("[GGPInApp] Dispose()");
			base.Dispose ();
			GoogleIABManager.billingSupportedEvent -= BillingSupported;
			GoogleIABManager.queryInventorySucceededEvent -= ProductListReceived;
			GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumePruchaseFailed;
		}

		/// <summary>
		/// Init the GoogleIAB service
		/// </summary>
		override public void GetData()
		{
			UnityEngine.Debug.Log("[GGPInApp] GetData()");
			GoogleIAB.init(m_key);
		}

		/// <summary>
		/// Get the previous buy status
		/// </summary>
		/// <returns>The previous buy status</returns>
		/// <param name="pProductId">P product identifier</param>
		override public EProductStatus GetPreviousBuyStatus(string pProductId)
		{
			foreach(GooglePurchase l_purcase in pPreviousPurchases)
			{
				if(l_purcase.productId == pProductId)
				{
					return EProductStatus.PURCHASED;
				}
			}
			return EProductStatus.TOBUY;
		}

		/// <summary>
		/// Restore previous purchases
		/// </summary>
		override public void RestoreProducts()
		{
			GoogleIAB.queryInventory(_productIds);
		}

		/// <summary>
		/// Purchases the product.
		/// </summary>
		/// <param name="pProductId">P product identifier.</param>
		override public void PurchaseProduct(string pProductId, OnBuyDelegate callBack = null)
		{
			if(_canMakePurchase)
			{
				UnityEngine.Debug.Log("[GGPInApp] can make purchases");
				GoogleIAB.purchaseProduct(pProductId);
			}
		}

		/// <summary>
		/// Consumes the product.
		/// </summary>
		/// <param name="pProductId">P product identifier.</param>
		override public void ConsumeProduct(string pProductId, OnBuyDelegate callBack = null)
		{
			GoogleIAB.consumeProduct( pProductId );
		}

		/// <summary>
		/// Called by callback, when google play service is availble
		/// </summary>
		private void BillingSupported()
		{
			_isServiceAvailable = true;
			GoogleIAB.queryInventory(_productIds);
		}

		/// <summary>
		/// Called by callback, when user have already bought
		/// </summary>
		/// <param name="pPurchases">P purchases.</param>
		/// <param name="pProducts">P products.</param>
		private void ProductListReceived(List<GooglePurchase> pPurchases, List<GoogleSkuInfo > pProducts)
		{
			UnityEngine.Debug.Log("[GGPInApp] ProductListReceived()");
			List<InAppProductData> l_productList = new List<InAppProductData>(); 
			foreach(GoogleSkuInfo l_p in pProducts)
			{
				l_productList.Add(new InAppProductData(l_p.productId, l_p.title, l_p.price, l_p.description));
				UnityEngine.Debug.Log("[GGPInApp] Name: " + l_p.title + " id: " + l_p.productId + " ");

				_canMakePurchase = true;
			}

			if(l_productList.Count == 0)
			{
				UnityEngine.Debug.LogError("[GGPInApp] Empty product list received");
				_canMakePurchase = false;
			}

			if(pPurchases.Count == 0)
			{
				UnityEngine.Debug.LogError("[GGPInApp] Empty purchased list received");
			}else
			{
				foreach(GooglePurchase l_p in pPurchases)
				{
					UnityEngine.Debug.Log("[GGInApp] Already purchased : " + l_p.productId);
				}
			}


			if(OnProductListReceived != null)
				OnProductListReceived(l_productList);

			pPreviousPurchases = pPurchases;
			if(OnRestoreSucceed != null)
				OnRestoreSucceed();
		}

		/// <summary>
		/// Called when product is successfully bought by user
		/// </summary>
		/// <param name="pPurchase">Google Purchase data</param>
		private void PurchaseSucceeded(GooglePurchase pPurchase)
		{
			if(OnPurchaseSucceed != null)
				OnPurchaseSucceed(pPurchase.productId);

			if(OnPurchaseWithReceiptSucceed != null)
				OnPurchaseWithReceiptSucceed(pPurchase.productId,pPurchase.signature.ToString(),pPurchase.originalJson.ToString());
		}

		/// <summary>
		/// Called when product cannot be purchased
		/// </summary>
		/// <param name="pError">Error description</param>
		/// <param name="response">Fail value number</param>
		private void PurchaseFailed(string pError, int response)
		{
			if(OnPurchaseFailed != null)
				OnPurchaseFailed(pError);
		}


		/// <summary>
		/// Called when product is successfully consummed by user
		/// </summary>
		/// <param name="pPurchase">Google Purchase data</param>
		private void ConsumePurchaseSucceeded(GooglePurchase pPurchase)
		{
			pPreviousPurchases.Add(pPurchase);

			if(OnConsummeSucceed != null)
				OnConsummeSucceed(pPurchase.productId);

			if(OnConsummeWithReceiptSucceed != null)
				OnConsummeWithReceiptSucceed(pPurchase.productId,pPurchase.signature.ToString(),pPurchase.originalJson.ToString());
		}

		/// <summary>
		/// Called when product cannot be consummed
		/// </summary>
		/// <param name="pError">Error description</param>
		private void ConsumePruchaseFailed(string pError)
		{
			if(OnConsummeFailed != null)
				OnConsummeFailed(pError);
		}
	}
}
