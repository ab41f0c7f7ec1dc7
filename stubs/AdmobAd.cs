// Stand-in for the ad plugin's AdmobAd: it shows no ad and only counts the interstitials asked for.
public class AdmobAd
{
    static readonly AdmobAd instance = new AdmobAd();
    public int interstitialsAsked;

    public static AdmobAd Instance() => instance;

    public void LoadInterstitialAd(bool show) => interstitialsAsked++;
}
