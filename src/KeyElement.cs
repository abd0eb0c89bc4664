using UnityEngine;

/// <summary>
/// Key provider element. Contains a key for Google/Amazon/ios/wp.
/// </summary>
public class KeyElement : ScriptableObject {

	/// <summary>
	/// The google key.
	/// </summary>
	[SerializeField]protected string googleKey;
	
	/// <summary>
	/// The ios key.
	/// </summary>
	[SerializeField]protected string iosKey;
	
	/// <summary>
	/// The wp key.
	/// </summary>
	[SerializeField]protected string wpKey;
	
	/// <summary>
	/// The amazon key.
	/// </summary>
	[SerializeField]protected string amazonKey;
	
	/// <summary>
	/// Gets or sets the google key.
	/// </summary>
	/// <value>The google key.</value>
	public string GoogleKey { 
		get{ return googleKey; }
		set{ googleKey = value; }
	}

	/// <summary>
	/// Gets or sets the ios key.
	/// </summary>
	/// <value>The ios key.</value>
	public string IosKey { 
		get{ return iosKey; }
		set{ iosKey = value; }
	}

	/// <summary>
	/// Gets or sets the wp key.
	/// </summary>
	/// <value>The wp key.</value>
	public string WpKey { 
		get{ return wpKey; }
		set{ wpKey = value; }
	}

	/// <summary>
	/// Gets or sets the amazon key.
	/// </summary>
	/// <value>The amazon key.</value>
	public string AmazonKey { 
		get{ return amazonKey; }
		set{ amazonKey = value; }
	}
	
	/// <summary>
	/// Return the Google key
	/// </summary>
	public string Key{
		get{
			return GoogleKey;
		}
	}
}
