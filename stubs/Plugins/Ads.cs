// Stand-in for the i-mobile and RevMob ad SDKs (not the real SDKs, no network): they keep and print what was asked.
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
	public enum ImobileSdkAdsAdOrientation { AUTO, PORTRAIT, LANDSCAPE }
	public enum AdType { Phone, Tablet }
	public enum AdAlignPosition { Left, Center, Right }
	public enum AdValignPosition { Top, Middle, Bottom }

	/// <summary>Registered spots: spot id -> "fullscreen" or "inline".</summary>
	public static Dictionary<string, string> registeredSpots = new Dictionary<string, string>();
	public static List<string> startedSpots = new List<string>();
	/// <summary>Every show call's spot id, in order.</summary>
	public static List<string> shownSpots = new List<string>();
	/// <summary>Visibility per ad id given by show.</summary>
	public static Dictionary<int, bool> visibility = new Dictionary<int, bool>();
	public static ImobileSdkAdsAdOrientation orientation;
	public static int lastAdId;

	/// <summary>Forgets everything asked so far.</summary>
	public static void Reset ()
	{
		registeredSpots.Clear(); startedSpots.Clear(); shownSpots.Clear(); visibility.Clear();
		orientation = ImobileSdkAdsAdOrientation.AUTO; lastAdId = 0;
	}

	public static void registerFullScreen (string publisherId, string mediaId, string spotId)
	{
		registeredSpots[spotId] = "fullscreen";
		Debug.Log("[imobile] registerFullScreen " + publisherId + " " + mediaId + " " + spotId);
	}

	public static void registerInline (string publisherId, string mediaId, string spotId)
	{
		registeredSpots[spotId] = "inline";
		Debug.Log("[imobile] registerInline " + publisherId + " " + mediaId + " " + spotId);
	}

	public static void start (string spotId)
	{
		startedSpots.Add(spotId);
		Debug.Log("[imobile] start " + spotId);
	}

	public static void setAdOrientation (ImobileSdkAdsAdOrientation o)
	{
		orientation = o;
		Debug.Log("[imobile] setAdOrientation " + o);
	}

	/// <summary>Shows an inline ad; returns its id (1, 2, 3...), visible.</summary>
	public static int show (string spotId, AdType adType, AdAlignPosition horizontalPos, AdValignPosition verticalPos)
	{
		shownSpots.Add(spotId);
		// Ad ids here come from a plain counter that starts at 1 after Reset, and no ad is fetched
		// or drawn, unlike the i-mobile SDK, which builds and displays a real ad view.
		int id = ++lastAdId;
		visibility[id] = true;
		Debug.Log("[imobile] show " + spotId + " " + adType + " " + horizontalPos + " " + verticalPos + " -> ad " + id);
		return id;
	}

	/// <summary>Shows a full-screen ad.</summary>
	public static void show (string spotId)
	{
		shownSpots.Add(spotId);
		Debug.Log("[imobile] show " + spotId);
	}

	public static void setVisibility (int adId, bool visible)
	{
		visibility[adId] = visible;
		Debug.Log("[imobile] setVisibility " + adId + " " + visible);
	}
}

/// <summary>A RevMob session.</summary>
public class RevMob
{
	public static int startCount;
	public static int fullscreenCount;
	/// <summary>Every banner created, in order.</summary>
	public static List<RevMobBanner> banners = new List<RevMobBanner>();

	public static void Reset ()
	{
		startCount = 0; fullscreenCount = 0; banners.Clear();
	}

	public static RevMob Start (Dictionary<string, string> appIds, string gameObjectName)
	{
		startCount++;
		Debug.Log("[RevMob] Start " + gameObjectName);
		return new RevMob();
	}

	public void ShowFullscreen ()
	{
		// Only counted here; the RevMob SDK would fetch and display a full-screen ad.
		fullscreenCount++;
		Debug.Log("[RevMob] ShowFullscreen");
	}

	public RevMobBanner CreateBanner ()
	{
		RevMobBanner b = new RevMobBanner();
		banners.Add(b);
		Debug.Log("[RevMob] CreateBanner");
		return b;
	}
}

public class RevMobBanner
{
	public bool isShowing;
	public bool isReleased;

	public void Show () { isShowing = true; Debug.Log("[RevMob] banner Show"); }
	public void Hide () { isShowing = false; Debug.Log("[RevMob] banner Hide"); }
	public void Release () { isReleased = true; Debug.Log("[RevMob] banner Release"); }
}
