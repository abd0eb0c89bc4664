/*
 * Classifies the screen as small: true when its longer side is under 800 pixels, and otherwise
 * true as well unless the app runs on iOS or Android with a physical diagonal of at least 6.5
 * inches.
 */
using UnityEngine;

public class AndroidUtils
{
    public AndroidUtils()
    {
    }
	public static int GetSDKLevel(){
		
		return 0;
	}

    public static bool IsSmallScreen()
    {        
        float bigger;        
        if (Screen.width > Screen.height)            
            bigger = Screen.width;        
        else            
            bigger = Screen.height;       
		
        if (bigger < 800)            
            return true;
		
        //check if mobile on Android or iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)        
        {
            // Pixels divided by dpi give inches: 1080x1920 at 400 dpi gives 2.7 and 4.8, a
            // diagonal near 5.5, so the screen still counts as small.
            float diagonalSize = Screen.width / Screen.dpi;
            diagonalSize = Mathf.Pow(diagonalSize, 2);            
            float temp = Screen.height / Screen.dpi;
            temp = Mathf.Pow(temp, 2);            
            diagonalSize = Mathf.Sqrt(temp + diagonalSize);
            if (diagonalSize >= 6.5f)
            {
                return false;
            }                
        }
        return true;
    }
}
