/*
 * Base of the store services. A service is made for a list of product ids; GetData asks the store
 * for their information, and the service reports what the store answers through the delegates:
 * the product list, restored purchases, purchases and consumptions done, failed or cancelled.
 */
using System;
using System.Collections.Generic;

namespace Galnovo
{
	public abstract class AInAppService : IDisposable
	{
		public enum EProductStatus { TOBUY, PURCHASED }

		public delegate void OnBuyDelegate(string pProductId, EProductStatus pStatus);
		public delegate void PurchaseDelegate(string pProductId);
		public delegate void ReceiptDelegate(string pProductId, string pSignature, string pReceipt);
		public delegate void ProductListDelegate(List<InAppProductData> pProducts);
		public delegate void RestoreDelegate();

		public ProductListDelegate OnProductListReceived;
		public RestoreDelegate OnRestoreSucceed;
		public PurchaseDelegate OnPurchaseSucceed;
		public PurchaseDelegate OnPurchaseFailed;
		public PurchaseDelegate OnPurchaseCancelled;
		public ReceiptDelegate OnPurchaseWithReceiptSucceed;
		public PurchaseDelegate OnConsummeSucceed;
		public PurchaseDelegate OnConsummeFailed;
		public ReceiptDelegate OnConsummeWithReceiptSucceed;

		protected string[] _productIds;
		protected bool _canMakePurchase;
		protected bool _isServiceAvailable;
		protected bool _hasBeenDisposed;

		protected AInAppService(string[] pProductIds)
		{
			_productIds = pProductIds ?? new string[0];
		}

		public bool isServiceAvailable { get { return _isServiceAvailable; } }

		public abstract void GetData();
		public abstract EProductStatus GetPreviousBuyStatus(string pProductId);
		public abstract void RestoreProducts();
		public abstract void PurchaseProduct(string pProductId, OnBuyDelegate callBack = null);
		public abstract void ConsumeProduct(string pProductId, OnBuyDelegate callBack = null);

		public virtual void Dispose()
		{
			_hasBeenDisposed = true;
			OnProductListReceived = null;
			OnRestoreSucceed = null;
			OnPurchaseSucceed = OnPurchaseFailed = OnPurchaseCancelled = null;
			OnConsummeSucceed = OnConsummeFailed = null;
			OnPurchaseWithReceiptSucceed = OnConsummeWithReceiptSucceed = null;
		}
	}
}
