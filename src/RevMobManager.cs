using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts the RevMob session on Awake, so showRevmobFullScreen only works after this component has
/// woken.
/// </summary>
public class RevMobManager : MonoBehaviour
{
    
    private static readonly Dictionary<string, string> appIds = new Dictionary<string, string>
    {
        { "Android", "YOUR_REVMOB_ANDROID_APP_ID" },
        { "IOS", "YOUR_REVMOB_IOS_APP_ID" }
    };

    // Store a static reference to accesss it directly instead of using GameObject.Find().
    public static RevMob revmob;

    void Awake () {
        // Create RevMob object.
        revmob = RevMob.Start(appIds, "RevMobObject");
    }

    public static void showRevmobFullScreen(){
        revmob.ShowFullscreen();
    }
}
