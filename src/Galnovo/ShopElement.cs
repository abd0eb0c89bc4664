using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// A shop element. Can be a product or an In App
	/// </summary>
	public class ShopElement : ScriptableObject
	{
		/// <summary>
		/// The name of the sprite from Sprite Gallery.
		/// </summary>
		[SerializeField]protected string spriteName;

		/// <summary>
		/// The title identifier, for localization.
		/// </summary>
		[SerializeField]protected string titleId;

		/// <summary>
		/// The description identifier for localization.
		/// </summary>
		[SerializeField]protected string descriptionId;

		/// <summary>
		/// Gets or sets the name of the sprite.
		/// </summary>
		/// <value>The name of the sprite.</value>
		public string SpriteName { 
			get{ return spriteName; }
			set{ spriteName = value; }
		}
		
		/// <summary>
		/// Gets or sets the title identifier.
		/// </summary>
		/// <value>The title identifier.</value>
		public string TitleId { 
			get{ return titleId; }
			set{ titleId = value; }
		}

		/// <summary>
		/// Gets or sets the description identifier.
		/// </summary>
		/// <value>The description identifier.</value>
		public string DescriptionId { 
			get{ return descriptionId; }
			set{ descriptionId = value; }
		}
	}
}
