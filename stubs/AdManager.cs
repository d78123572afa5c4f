// Stand-in for the ad services, which are not here: each call prints one line and shows nothing.
using System;

public class AdManager {
	public static AdManager instence = new AdManager ();
	public void InitialAds () { Console.WriteLine ("ad: initial ads"); }
	public void ShowInterstitial () { Console.WriteLine ("ad: interstitial"); }
	public void ShowUnityAd () { Console.WriteLine ("ad: unity ad"); }
	public void ShowChartBoost () { Console.WriteLine ("ad: chartboost"); }
}
