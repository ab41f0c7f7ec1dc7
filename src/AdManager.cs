/*
 * On Start, counts starts in a shared static, copies the inspector Vungle ID to a static field,
 * and preloads an AdMob interstitial; Escape quits the app.
 */
using UnityEngine;
using System;

public class AdManager : MonoBehaviour
{
    public static String ChartboostIDiOS = null;
    public static String ChartboostSecretiOS;

    public static String VungleIDiOS;
    public String VungleID = "YOUR_VUNGLE_APP_ID";

    private static int StartCount;

    // Use this for initialization
    void Start()
    {
        StartCount ++;

        VungleIDiOS = VungleID;

        // GetInt returns 0 for a missing key, so ads load unless RemoveAds is exactly 1 and a
        // network is reachable.
        if (PlayerPrefs.GetInt("RemoveAds") != 1 && Application.internetReachability != NetworkReachability.NotReachable){
            AdmobAd.Instance().LoadInterstitialAd(false);
        }
    }

    public void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            Application.Quit();
        }
    }

}
