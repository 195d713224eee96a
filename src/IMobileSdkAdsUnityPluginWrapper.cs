/*
 * Static pass-through to IMobileSdkAdsUnityPlugin: each method forwards its arguments unchanged,
 * returns the plugin's result where there is one, and adds no checks or state of its own.
 */
using UnityEngine;

public class IMobileSdkAdsUnityPluginWrapper {
	/// <summary>
	/// Register calls take publisher, media and spot ids, while start and show take only the spot
	/// id.
	/// </summary>
	public static void registerFullScreen(string publisherId, string mediaId, string spotId)
	{
		IMobileSdkAdsUnityPlugin.registerFullScreen(publisherId, mediaId, spotId);
	}

	public static void start(string spotId)
	{
		IMobileSdkAdsUnityPlugin.start(spotId);
	}

	public static void setAdOrientation(IMobileSdkAdsUnityPlugin.ImobileSdkAdsAdOrientation orientation)
	{
		IMobileSdkAdsUnityPlugin.setAdOrientation(orientation);
	}

	public static void registerInline(string publisherId, string mediaId, string spotId)
	{
		IMobileSdkAdsUnityPlugin.registerInline(publisherId, mediaId, spotId);
	}

	/// <summary>
	/// The int result is passed straight back, and setVisibility takes an int ad id.
	/// </summary>
	public static int show(string spotId, IMobileSdkAdsUnityPlugin.AdType adType, IMobileSdkAdsUnityPlugin.AdAlignPosition horizontalPos, IMobileSdkAdsUnityPlugin.AdValignPosition verticalPos)
	{
		return IMobileSdkAdsUnityPlugin.show(spotId, adType, horizontalPos, verticalPos);
	}

	public static void show(string spotId)
	{
		IMobileSdkAdsUnityPlugin.show(spotId);
	}

	public static void setVisibility(int adId, bool visiblity)
	{
		IMobileSdkAdsUnityPlugin.setVisibility(adId, visiblity);
	}
}
