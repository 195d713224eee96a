/*
 * Shows one mission title image centered above other GUI; showTips replaces any earlier titleView
 * object and loads title_ plus the mission number.
 */
using UnityEngine;

public class titleView : MonoBehaviour {
	
	private static titleView title;
	private static GameObject titleObj;
	private Texture2D tex;
	private GUIStyle back;

	// Use this for initialization
	void Start () {
		back = new GUIStyle();
        back.normal.background = Resources.Load<Texture2D>("back");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
    void OnGUI() {
		GUI.depth = -10000;
		
		// The square side is the screen height minus 100, leaving 50 pixels above and below: at
		// 1080 high it is 980, drawn at y = 50 and x = (width-980)/2.
		float space = Screen.height - 100;
		GUI.Label(new Rect((Screen.width-space)/2,(Screen.height-space)/2,space,space), tex,back);
	}
	
	/// <summary>
	/// Tipsを表示
	/// </summary>
	public static void showTips(int mission) {	
		closeTips();
		titleObj = new GameObject();
		titleObj.name = "titleView";
		title = titleObj.AddComponent<titleView>();
		
		title.tex = Resources.Load<Texture2D>("title_"+mission);
	}
	
	/// <summary>
	/// Tipsを閉じる
	/// </summary>
	public static void closeTips() {
		Destroy(title);
		Destroy(titleObj);
	}
}
