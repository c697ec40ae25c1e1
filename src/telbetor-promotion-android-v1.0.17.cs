/*
 * Shows a promotion by calling a static method on an Android Java class. The request method does
 * this only once, because its static count is never lowered.
 */
using UnityEngine;

public class TelbetorPromo
{
    private static int showCount = 0;
    
    public static void RequestTelbetorPromo()
    {
        if (showCount > 0)
            return;
        showCount++;
        
        TelbetorPromotionAndroid.Show();
    }
}

class TelbetorPromotionAndroid
{
    public static void Show()
    {        
        using(var unityPlayer = new AndroidJavaClass("com.telbetor.promotion.Unity3d.Unity3dHelper")) 
        {
            unityPlayer.CallStatic("showPromotion");
        }
    }
}
