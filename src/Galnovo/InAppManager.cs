/*
 * The game's store. CollectStoreInfo opens the Google Play billing service for the given products
 * and asks for their information; what the store answers reaches the delegates the menus set here.
 * Before that, every product is still to buy; a purchase first opens the service for its product.
 */
using System.Collections.Generic;

namespace Galnovo
{
	public class InAppManager : Singleton<InAppManager>
	{
		public delegate void ProductDataDelegate(List<InAppProductData> datas);

		public AInAppService.PurchaseDelegate OnPurchaseSucceed;
		public AInAppService.PurchaseDelegate OnPurchaseFailed;
		public AInAppService.PurchaseDelegate OnPurchaseCancelled;
		public AInAppService.PurchaseDelegate OnConsummeSucceed;
		public AInAppService.PurchaseDelegate OnConsummeFailed;
		public ProductDataDelegate OnProductDataReceived;
		public AInAppService.RestoreDelegate OnRestoreSucceed;

		AInAppService m_service;

		public void CollectStoreInfo(string[] productIds)
		{
			if (m_service != null)
				m_service.Dispose();
			m_service = new GooglePlayInAppService(productIds);
			m_service.OnProductListReceived = datas => { if (OnProductDataReceived != null) OnProductDataReceived(datas); };
			m_service.OnRestoreSucceed = () => { if (OnRestoreSucceed != null) OnRestoreSucceed(); };
			m_service.OnPurchaseSucceed = id => Call(OnPurchaseSucceed, id);
			m_service.OnPurchaseFailed = error => Call(OnPurchaseFailed, error);
			m_service.OnPurchaseCancelled = id => Call(OnPurchaseCancelled, id);
			m_service.OnConsummeSucceed = id => Call(OnConsummeSucceed, id);
			m_service.OnConsummeFailed = error => Call(OnConsummeFailed, error);
			m_service.GetData();
		}

		static void Call(AInAppService.PurchaseDelegate callback, string text)
		{
			if (callback != null)
				callback(text);
		}

		public void RestoreProducts()
		{
			if (m_service != null)
				m_service.RestoreProducts();
		}

		public void PurchaseProduct(string productId, AInAppService.OnBuyDelegate callback = null)
		{
			if (m_service == null)
				CollectStoreInfo(new string[] { productId });
			m_service.PurchaseProduct(productId, callback);
		}

		public void ConsumeProduct(string productId, AInAppService.OnBuyDelegate callback = null)
		{
			if (m_service != null)
				m_service.ConsumeProduct(productId, callback);
		}

		public AInAppService.EProductStatus GetPreviousBuyStatus(string productId)
		{
			return m_service != null ? m_service.GetPreviousBuyStatus(productId) : AInAppService.EProductStatus.TOBUY;
		}
	}
}
