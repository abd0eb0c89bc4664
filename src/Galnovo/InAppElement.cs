using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Generate the Inapp infomations
	/// </summary>
	public class InAppElement : ShopElement
	{
		/// <summary>
		/// Describe this InApp buy mode;
		/// </summary>
		public enum TypeOfInApp
		{
			Consommable,
			NonConsommable,
		}

		/// <summary>
		/// Retrieve information on service.
		/// </summary>
		[SerializeField]protected bool retrieveInformations;

		/// <summary>
		/// The generic store identifier.
		/// </summary>
		[SerializeField]protected string genericStoreId;

		/// <summary>
		/// The iOS store identifier.
		/// </summary>
		[SerializeField]protected string iOSStoreId;

		/// <summary>
		/// The android store identifier.
		/// </summary>
		[SerializeField]protected string androidStoreId;

		/// <summary>
		/// The WP store identifier.
		/// </summary>
		[SerializeField]protected string wpStoreId;

		/// <summary>
		/// The amazon store identifier.
		/// </summary>
		[SerializeField]protected string amazonStoreId;

		/// <summary>
		/// The type of in app.
		/// </summary>
		[SerializeField]protected TypeOfInApp inAppType;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Galnovo.InAppElement"/> retrieve informations.
		/// </summary>
		/// <value><c>true</c> if retrieve informations; otherwise, <c>false</c>.</value>
		public bool RetrieveInformations { 
			get{ return retrieveInformations; }
			set{ retrieveInformations = value; }
		}

		/// <summary>
		/// Gets or sets the generic store identifier.
		/// </summary>
		/// <value>The generic store identifier.</value>
		public string GenericStoreId { 
			get{ return genericStoreId; }
			set{ genericStoreId = value; }
		}

		/// <summary>
		/// Gets or sets the I OS store identifier.
		/// </summary>
		/// <value>The I OS store identifier.</value>
		public string IOSStoreId { 
			get{ return iOSStoreId; }
			set{ iOSStoreId = value; }
		}

		/// <summary>
		/// Gets or sets the android store identifier.
		/// </summary>
		/// <value>The android store identifier.</value>
		public string AndroidStoreId { 
			get{ return androidStoreId; }
			set{ androidStoreId = value; }
		}

		/// <summary>
		/// Gets or sets the W store identifier.
		/// </summary>
		/// <value>The W store identifier.</value>
		public string WPStoreId { 
			get{ return wpStoreId; }
			set{ wpStoreId = value; }
		}

		/// <summary>
		/// Gets or sets the amazon store identifier.
		/// </summary>
		/// <value>The amazon store identifier.</value>
		public string AmazonStoreId { 
			get{ return amazonStoreId; }
			set{ amazonStoreId = value; }
		}

		/// <summary>
		/// Gets the product identifier.
		/// </summary>
		/// <value>The product identifier.</value>
		public string ProductId {
			get { 
				if (!string.IsNullOrEmpty (GenericStoreId)) {
					return GenericStoreId;
				}
				return AndroidStoreId;
			}
		}

		/// <summary>
		/// Gets or sets the type of the in app.
		/// </summary>
		/// <value>The type of the in app.</value>
		public TypeOfInApp InAppType 
		{
			get{ return inAppType; }
			set{ inAppType = value; }
		}
	}
}
