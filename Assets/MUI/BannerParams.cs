/*
 * Holds the settings for one banner; AdMobController collects these in its Awake and passes them
 * to a Java banner when DisplayBanner is called with this id.
 */
using UnityEngine;

public class BannerParams : MonoBehaviour 
{
	/// <summary>
	/// Must be unique among the BannerParams on the same GameObject.
	/// </summary>
	public string id = string.Empty;
	public string bannerKey = string.Empty;
	public bool isSmartBanner = false;
	public RectOffset margin;

	[System.Serializable]
	public enum BannerPosition
	{
		TOP = 0x31,
		BOTTOM = 0x51,
		TOP_LEFT = 0x33,
		TOP_RIGHT = 0x35,
		BOTTOM_LEFT = 0x53,
		BOTTOM_RIGHT = 0x55,
	}

	public BannerPosition position = BannerPosition.TOP;

	private enum LayoutFlags
	{
		TOP		= 48,		// 0x00000030
        BOTTOM	= 80,		// 0x00000050
	    LEFT 	= 3,	// 0x00000003
	    RIGHT 	= 5,	// 0x00000005
		CENTER = 17 // 0x00000011
	}
}
