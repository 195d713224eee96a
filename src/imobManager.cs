/*
 * Shows banner and interstitial ads. The static show methods return early when AdHidden is 100;
 * otherwise createManager spawns a GameObject with this component and fills in the media values,
 * and the caller then sets spotId and adType. Start registers and shows the i-mobile ad. Banner
 * ids are kept in a static list so hiding can turn off every banner shown so far. When
 * GameManager.isJapanese() is false, a prefab named AdMob is loaded from Resources instead, and
 * its visibility is toggled by destroying or recreating it.
 */
using UnityEngine;
using System.Collections.Generic;

public class imobManager : MonoBehaviour {
	
	//AdMob用にプレハブと返還フラグ
	private static string admobPrehab = "AdMob";
	/// <summary>
	/// Set true by showBannerAd, then to whatever setVisibleBannerAd last applied.
	/// </summary>
	public static bool isBannerAdShowing = false;
	
	//imobileで使うやつ
	private static string publisherId = "PUBLISHER_ID";
	private static int media_type_ios = 0;
	private static int media_type_android = 1;
	/// <summary>
	/// Indexed by media type, 0 for iOS and 1 for Android, matching media_type_ios and
	/// media_type_android; the two spot id arrays below use the same index.
	/// </summary>
	private static string[] mediaids = {"MEDIA_ID_IOS","MEDIA_ID_ANDROID"};//iOSとAndroidで別のIDが必要
	private static string[] banner_spotids = {"BANNER_SPOT_ID_IOS","BANNER_SPOT_ID_ANDROID"};
	private static string[] interstitial_spotids = {"INTERSTITIAL_SPOT_ID_IOS","INTERSTITIAL_SPOT_ID_ANDROID"};
	private static int AD_TYPE_BANNER = 0;
	private static int AD_TYPE_INTERSTITIAL = 1;
	/// <summary>
	/// Id of the latest banner, -1 until Start shows one.
	/// </summary>
	private static int nowBannerAdId = -1;
	/// <summary>
	/// Created lazily here or in setVisibleBannerAd; ids are only ever added, so repeated banner
	/// requests accumulate.
	/// </summary>
	private static List<int> adIdList;
	
	public bool isiPad;
	public int mediaType;
	public string mediaId;
	public string spotId;//mediaに対し登録するスポット
	public int adType;
	
	/// <summary>
	/// 大元になるスクリプトを起動
	/// </summary>
	public void Start () {
		isiPad = false;
		
		// adType and spotId are assigned after AddComponent returns; this works because Unity
		// calls Start later, before the object's first Update, not inside AddComponent.
		if (adType == AD_TYPE_INTERSTITIAL) {
			IMobileSdkAdsUnityPluginWrapper.registerFullScreen(publisherId, mediaId, spotId);
			IMobileSdkAdsUnityPluginWrapper.start(spotId);
			IMobileSdkAdsUnityPluginWrapper.show(spotId);
		} else if(adType == AD_TYPE_BANNER) {
			IMobileSdkAdsUnityPluginWrapper.registerInline(publisherId, mediaId, spotId);
			
			IMobileSdkAdsUnityPluginWrapper.start(spotId);
			// Since isiPad was set false just above, the Phone ad type is the one passed.
			nowBannerAdId = IMobileSdkAdsUnityPluginWrapper.show(
						spotId,
						isiPad ? IMobileSdkAdsUnityPlugin.AdType.Tablet : IMobileSdkAdsUnityPlugin.AdType.Phone,
						IMobileSdkAdsUnityPlugin.AdAlignPosition.Center,
						IMobileSdkAdsUnityPlugin.AdValignPosition.Bottom);
			if(adIdList == null) {
				adIdList = new List<int>();
			}
			adIdList.Add(nowBannerAdId);
		}
	}
	
	/// <summary>
	/// インスタンスを作成
	/// </summary>
	private static imobManager createManager() {
		imobManager manager = new GameObject().AddComponent<imobManager>();
		manager.name = "imobManager";
		manager.mediaType = GetMediaType();
		// Only the media values are set here; without spotId and adType from the caller, Start
		// matches neither branch and shows nothing.
		manager.mediaId = mediaids[manager.mediaType];
		return manager;
		
	}
	
	/// <summary>
	/// インタースパイテル表示
	/// </summary>
	public static void showIntersticial() {
		// Storing 100 under AdHidden suppresses every interstitial and banner request made through
		// this class.
		if(PlayerPrefs.GetInt("AdHidden") == 100)
		{
			return;
		}
		
		Debug.Log("[AD] show interstitial ");
		imobManager manager = createManager();
		manager.spotId = interstitial_spotids[manager.mediaType];
		manager.adType = AD_TYPE_INTERSTITIAL;
	}
	
	/// <summary>
	/// バナー広告を表示
	/// </summary>
	public static void showBannerAd() {
		if(PlayerPrefs.GetInt("AdHidden") == 100)
		{
			return;
		}
		
		if (GameManager.isJapanese()) {
			imobManager manager = createManager();
			manager.spotId = banner_spotids[manager.mediaType];
			manager.adType = AD_TYPE_BANNER;
		} else {
			GameObject adManaer = (GameObject)GameObject.Instantiate(Resources.Load(admobPrehab));
			adManaer.name = admobPrehab;
		}
		
		// Set true on both paths as soon as the request is made.
		isBannerAdShowing = true;
		print ("[AD] show");
	}
	
	/// <summary>
	/// 広告を強制非表示
	/// </summary>
	public static void hideAd() {
		setVisibleBannerAd(false);
	}
	
	/// <summary>
	/// バナー広告の表示設定を切り替え
	/// </summary>
	/// <param name="visiblity">表示 = true</param>
	public static void setVisibleBannerAd(bool visiblity) {
		if (GameManager.isJapanese()) {
			if(visiblity ) {
				print ("[AD] SHOW");
			} else {
				// Hiding turns off every recorded banner id; the setVisibility call below then
				// applies the flag to the latest id as well.
				if(adIdList == null) {
					adIdList = new List<int>();
				}
				print ("[AD] HIDDEN (LIST NUM:" + adIdList.Count + ")");
				foreach(int adId in adIdList) {
					IMobileSdkAdsUnityPluginWrapper.setVisibility(adId, false);
				}
			}
			IMobileSdkAdsUnityPluginWrapper.setVisibility(nowBannerAdId, visiblity);
		} else {
			// The lookup is by name, which relies on showBannerAd naming the instance admobPrehab;
			// a second show request while it exists creates no duplicate.
			if(visiblity && GameObject.Find(admobPrehab) == null) {
				showBannerAd();
			}
			if(!visiblity && GameObject.Find(admobPrehab) != null) {
				Destroy(GameObject.Find(admobPrehab));
			}
		}
		
		isBannerAdShowing = visiblity;
	}
	
	/// <summary>
	/// メディアによって使い分ける mediaIdsにわたす値を返す
	/// </summary>
	private static int GetMediaType() {
		return media_type_android;	//iOSでもAndroidのIDを使う
	}
}
