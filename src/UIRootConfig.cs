/*
 * Applies the platform's UI root height from GameConfiguration when the object wakes.
 */
using UnityEngine;
using Galnovo;

public class UIRootConfig : MonoBehaviour
{
	public void ApplyPlatformConfig()
	{
		PlatformConfig config = GameConfiguration.platformSpecific;
		if(config != null)
		{
			// Zero or negative heights leave the root alone; otherwise minimum and maximum are set
			// equal, fixing the root at that height.
			if(config.uiRootsMinHeight > 0)
			{
				UIRoot uiRoot = WidgetUtility.GetWidget<UIRoot>(this.gameObject);
				if(uiRoot != null)
				{
					uiRoot.minimumHeight = config.uiRootsMinHeight;
					uiRoot.maximumHeight = config.uiRootsMinHeight;
				}
				Debug.Log ("Set minimum height to " + config.uiRootsMinHeight + " for height : " + Screen.height);
			}
		}
	}

	void Awake()
	{
		this.ApplyPlatformConfig();
	}
}
