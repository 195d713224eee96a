/*
 * Draws a tip image over other GUI and can load a scene after a delay, cycling through six images.
 * One instance is kept in static fields: showTips destroys the previous one, creates a fresh
 * GameObject with this component and gives it the next texture. showTipsAndGo also stores the
 * scene name and deadline that the instance's Update polls.
 */
using UnityEngine;

public class tipsView : MonoBehaviour {
	
	private static tipsView tips;
	private static GameObject tipsObj;
	private Texture2D tex;
	private GUIStyle back;
	private static int count;
	private static int tipsNum = 6;
	private static Rect full;
	private static bool isLoading;
	private static string distination;
	private static float timeout = -1;

	// Use this for initialization
	void Start () {
		back = new GUIStyle();
        back.normal.background = Resources.Load<Texture2D>("back");
	}
	
	// Update is called once per frame
	void Update () {
		// -1 means no scene change is pending; it is reset before loading so later frames do not
		// load again.
		if(timeout > 0 && timeout < Time.time) {
			timeout = -1;
			Application.LoadLevel(distination);
		}
	}
	
    void OnGUI() {
		GUI.depth = -10000;
		GUI.Label(full, tex,back);
	}
	
	/// <summary>
	/// Tipsを表示して指定のシーンに飛ぶ
	/// </summary>
	public static void showTipsAndGo(bool isLoading, string destination, float interval) {
		tipsView.isLoading = isLoading;
		distination = destination;
		timeout = Time.time + interval;
		
		showTips(isLoading);
	}
	
	/// <summary>
	/// Tipsを表示
	/// </summary>
	public static void showTips(bool isLoading) {
		imobManager.hideAd();
		tipsView.isLoading = isLoading;
		
		// A square as wide as the screen, centered vertically: 1080 wide by 1920 high gives y =
		// (1920-1080)/2 = 420.
		full = new Rect(0, (Screen.height-Screen.width)/2, Screen.width, Screen.width);
		
		closeTips();
		tipsObj = new GameObject();
		tipsObj.name = "tipsView";
		tips = tipsObj.AddComponent<tipsView>();
		
		// count%6 cycles tips_0 to tips_5; count is static, so the cycle continues across calls.
		tips.tex = Resources.Load<Texture2D>("tips_"+count%tipsNum);
		count++;
		
		// Whole seconds not divisible by 3 show an interstitial: at 7.4 s, 7%3 = 1 shows one; at
		// 9.2 s it is skipped.
		if((int)Time.time%3 != 0) {
			imobManager.showIntersticial();
		}
	}
	
	/// <summary>
	/// Tipsを閉じる
	/// </summary>
	public static void closeTips() {
		Destroy(tips);
		Destroy(tipsObj);
	}
}
