/*
 * Shows Android interstitial and banner ads through Java plugin objects. Awake registers this
 * component as the shared Instance and indexes the BannerParams components on the same GameObject
 * by id. DisplayBanner and HideBanner then create and drop one Java banner per id.
 * LoadInterstitial must run before DisplayInterstitial, which shows the ad only once the Java side
 * reports it is loaded.
 */
using UnityEngine;

public class AdMobController : MonoBehaviour
{
	private static AdMobController s_Controller;
	private static AndroidJavaObject jo;

	public static AdMobController Instance
	{
		get { return s_Controller; }
	}

	public string[] testDevices;
	public string intersitialKey = "INTERSITIAL_KEY";

	private System.Collections.Generic.Dictionary<string, BannerParams> banners;
	private System.Collections.Generic.Dictionary<string, AndroidJavaObject> joBanners;

    void Awake()
	{
		s_Controller = this;

		banners = new System.Collections.Generic.Dictionary<string, BannerParams>();
		// A duplicate id is logged and skipped, so the first component found keeps the id.
		foreach(BannerParams b in GetComponents<BannerParams>())
		{
			if (banners.ContainsKey(b.id)) 
			{
				Debug.LogError("Key banner: " + b.id + " is duplicated");
			}
			else
			{
				banners[b.id] = b;
			}

		}

		joBanners = new System.Collections.Generic.Dictionary<string, AndroidJavaObject>();
	}

	public void LoadInterstitial()
	{
		// Each call builds a new Java object and drops the reference to any earlier one.
		jo = new AndroidJavaObject("com.EvmeRex.GPGS.PlayAdsIntersitial", intersitialKey, testDevices);
	}

	public void DisplayInterstitial()
	{
		if (IsInterstitialReady())
		{
            if (jo != null)
            {
                jo.Call("displayInterstitial");
            }
		}
	}

	public bool IsInterstitialReady()
	{
        if (jo == null)
        {
            return false;
        }
		return jo.Call<bool> ("isLoaded");
	}

	public void DisplayBanner(string id)
	{
		if (!banners.ContainsKey(id))
		{
			return;
		}

		// A banner already shown under this id is hidden first, or it could never be hidden.
		HideBanner(id);
		BannerParams b = banners[id];
		// The position goes over as the enum's integer value and the margin as left, top, right,
		// bottom.
		joBanners[id] = new AndroidJavaObject(
			"com.EvmeRex.GPGS.PlayAdsBanner",
			b.bannerKey, 
			(int)b.position, 
			b.isSmartBanner,
			new int[]{ b.margin.left, b.margin.top, b.margin.right, b.margin.bottom },
			testDevices
		);
	}

	public void HideBanner(string id)
	{
		if (!joBanners.ContainsKey(id))
		{
			return;
		}

		joBanners[id].Call("HideBanner");
		joBanners.Remove(id);
	}
}
