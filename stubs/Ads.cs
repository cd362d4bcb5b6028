// Stand-ins for the ad SDKs (MoPub interstitials, Tapdaq cross-promotion): no network; a loaded
// interstitial is READY at once, and showing or requesting an ad is logged.
using UnityEngine;

public class MoPubManager
{
	public enum INTERSTITIAL_STATES { NOT_LOADED, READY }

	public static INTERSTITIAL_STATES INTERSTITIAL_AD_STATE;
}

public class AdManager
{
	public static void LoadMopub()
	{
		MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.READY;
	}

	public static void ShowMopub()
	{
		Debug.Log("Interstitial shown");
		MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.NOT_LOADED;
	}
}

public class TapdaqAdManagerU4
{
	public static void LoadCP(int level)
	{
		Debug.Log("Tapdaq CP requested for level " + level);
	}
}
