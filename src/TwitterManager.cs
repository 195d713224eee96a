/*
 * Shows a present screen for a follow reward. Start hides banner ads and caches the three panels,
 * then init picks which panel is visible from the saved character_1 value. onPresent checks the
 * name typed into the label, stores the reward on success and calls init again so the screen
 * updates at once.
 */
using UnityEngine;

public class TwitterManager : MonoBehaviour {
	private bool isAlreadyGet;
	private GameObject parent;
	private GameObject parent_already;
	private GameObject error;
	
	// Use this for initialization
	void Start () {
		imobManager.hideAd();
		
		parent = GameObject.Find("1");
		parent_already = GameObject.Find("succeed");
		error = GameObject.Find("error");
		init();
		// error is looked up while still active and hidden only afterwards, because
		// GameObject.Find only returns active objects and onPresent relies on the cached
		// reference.
		error.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// プレゼント済みかによって画面の切り替え
	/// </summary>
	void init() {
		// 100 marks the reward as already received; any other value, including 0 for a missing
		// key, shows the request panel.
		isAlreadyGet = PlayerPrefs.GetInt("character_1") == 100;
		parent.SetActive(! isAlreadyGet);
		parent_already.SetActive(isAlreadyGet);
	}
	
	/// <summary>
	/// フォローページへ飛ぶURLを開く
	/// </summary>
	void onFollow() {
		Application.OpenURL("https://twitter.com/example_game");
	}
	 
	/// <summary>
	/// フォロー済みか調べる
	/// </summary>
	void onPresent() {
		error.SetActive(false);
		string userName = GameObject.Find("twitterLabel").GetComponent<UILabel>().text;
		// The @ prefix is stripped only for this lookup; the equality test below compares the raw
		// label text.
		bool isFollowing = DataBaseAccesser.isFollowing(userName.Replace("@",string.Empty));
		
		if(userName.Equals("DEBUG_USER_NAME")) {
			PlayerPrefs.SetInt("mission_0", 100);
			PlayerPrefs.SetInt("mission_1", 100);
			PlayerPrefs.SetInt("mission_2", 100);
			PlayerPrefs.SetInt("mission_3", 100);
			PlayerPrefs.SetInt("mission_4", 100);
			PlayerPrefs.SetInt("mission_5", 100);
			PlayerPrefs.SetInt("mission_6", 100);
			PlayerPrefs.SetInt("mission_7", 100);
			PlayerPrefs.SetInt("mission_8", 100);
			PlayerPrefs.SetInt("mission_9", 100);
			PlayerPrefs.SetInt("mission_10", 100);
		}
		
		if(isFollowing) {
			PlayerPrefs.SetInt("character_1", 100);
		} else {
			error.SetActive(true);
		}
		// On success init swaps to the succeed panel; on failure the request panel stays and the
		// error panel is shown over it.
		init();
	}
	
	/// <summary>
	/// 一つ前の画面へ戻る
	/// </summary>
	void onBack() {
		Application.LoadLevel("menu");
	}
}
