using System;

namespace Galnovo
{
	/// <summary>
	/// IOS/Android product data
	/// </summary>
	public class InAppProductData
	{
		/// <summary>
		/// The _product I.
		/// </summary>
		private string _productID;

		/// <summary>
		/// The _name.
		/// </summary>
		private string _name;

		/// <summary>
		/// The _price.
		/// </summary>
		private string _price;

		/// <summary>
		/// The _description.
		/// </summary>
		private string _description;

		/// <summary>
		/// If the article is displayed in the offer part
		/// </summary>
		private bool _isInPromo;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pProductID">P product identifier.</param>
		/// <param name="pName">P name.</param>
		/// <param name="pPrice">P price.</param>
		/// <param name="pDescription">P description.</param>
		public InAppProductData(string pProductID, string pName, string pPrice, string pDescription)
		{
			this._productID 	= pProductID;
			this._name 			= pName;
			this._price			= pPrice;
			this._description 	= pDescription;
			_isInPromo			= _description.StartsWith("#");
		}

		/// <summary>
		/// Getter of _productID
		/// </summary>
		/// <returns>The product I.</returns>
		public string ProductID
		{
			get{ return this._productID; }
		}

		/// <summary>
		/// Getter of _name
		/// </summary>
		/// <returns>The name.</returns>
		public string Name
		{
			get{ return this._name; }
		}

		/// <summary>
		/// Getter of _price
		/// </summary>
		/// <returns>The price.</returns>
		public string Price
		{
			get{ return this._price; }
		}

		/// <summary>
		/// Getter of _description
		/// </summary>
		/// <returns>The description.</returns>
		public string Description
		{
			get{ return this._description; }
		}

		public bool IsInPromo {
			get{ return this._isInPromo; }
		}

		/// <summary>
		/// Convert the product data to a string
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString ()
		{
			return string.Format ("[InAppProductData: ProductID={0}, Name={1}, Price={2}, Description={3}, IsInPromo={4}]", ProductID, Name, Price, Description, IsInPromo);
		}
	}
}
