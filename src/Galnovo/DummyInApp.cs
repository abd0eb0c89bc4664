using UnityEngine;
using System.Collections.Generic;
using System;

namespace Galnovo
{
	/// <summary>
	/// Dummy In App purchase system -- For test purpose
	/// </summary>
	public class DummyInApp : AInAppService, IDisposable
	{

		List<string> purchased = new List<string>();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name='pProductIds'>
		/// Product identifier
		/// </param>
		public DummyInApp(string[] pProductIds): base(pProductIds)
		{
			this._canMakePurchase = true;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~DummyInApp()
		{
			if(!_hasBeenDisposed)
				Dispose();
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		override public void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Retrieve products informations
		/// </summary>
		override public void GetData()
		{
			List<InAppProductData> product = new List<InAppProductData>();

			foreach(string id in _productIds)
			{
				InAppProductData data = new InAppProductData(id, id, "1,99", "Desc "+id);
				product.Add(data);
			}
			if(OnProductListReceived != null)
				OnProductListReceived(product);
		}

		/// <summary>
		/// Purchase operation. Any product can be purchased
		/// </summary>
		/// <param name='pProductId'>
		/// Product identifier
		/// </param>
		override public void PurchaseProduct(string pProductId, OnBuyDelegate callBack = null)
		{
			purchased.Add (pProductId);
			OnPurchaseSucceed(pProductId);
		}

		/// <summary>
		/// Consumes the product.
		/// </summary>
		/// <param name='pProductId'>
		/// Product identifier
		/// </param>
		override public void ConsumeProduct(string pProductId, OnBuyDelegate callBack = null)
		{
			purchased.Add (pProductId);
			OnConsummeSucceed(pProductId);
		}

		/// <summary>
		/// Gets the previous buy and return it's state.
		/// </summary>
		/// <returns>
		/// The previous buy status.
		/// </returns>
		/// <param name='pProductId'>
		/// Product identifier
		/// </param>
		override public EProductStatus GetPreviousBuyStatus(string pProductId)
		{
			return purchased.Contains(pProductId) ? EProductStatus.PURCHASED : EProductStatus.TOBUY; 
		}

		/// <summary>
		/// Nothing is done here
		/// </summary>
		override public void RestoreProducts()
		{
		}
	}
}
