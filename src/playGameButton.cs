/*
 * Opens one of two mission panels when the play button is clicked. Start finds both panels, hides
 * them and hands them to the menu component, so it must run before any click. On click, the click
 * sound plays, the side menu hides, and the static isSpecialMissionShow flag picks the special or
 * the normal panel. That panel is set to zero alpha, activated and moved in by the menu, and the
 * scroll bar is reset to zero.
 */
using UnityEngine;

public class playGameButton : MonoBehaviour {
    GameObject missionList;
    GameObject specialList;
    public static bool isSpecialMissionShow = false;
	// Use this for initialization
	void Start () {
        missionList = GameObject.Find("missionView");
        // GameObject.Find only returns active objects, so each panel is looked up before it is
        // deactivated here.
        missionList.SetActive(false);
        GameObject.Find("Menu").GetComponent<menu>().missionView = missionList;

        specialList = GameObject.Find("specialView");
        specialList.SetActive(false);
        GameObject.Find("Menu").GetComponent<menu>().specialView = specialList;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //ボタンが押されたとき
    void onClick() {
        //ボタンの音声を鳴らす.
        GameObject.Find("SEManager").GetComponent<AudioSource>().Play();
        //左にあるメニューを隠す.
        GameObject.Find("RightMenuHiding").GetComponent<RightMenuHiding>().hide();
        if (isSpecialMissionShow)
        {
            Appear.moveUI(specialList, 1f, 0.5f, Appear.IN);
            specialList.GetComponent<UISprite>().alpha = 0f;
            specialList.SetActive(true);
            GameObject.Find("Menu").GetComponent<menu>().moveSpecial(true);
        }
        else
        {
            Appear.moveUI(missionList, 1f, 0.5f, Appear.IN);
            missionList.GetComponent<UISprite>().alpha = 0f;
            missionList.SetActive(true);
            GameObject.Find("Menu").GetComponent<menu>().moveNormal(true);
        }

        GameObject slideBar = GameObject.Find("slideBar");
        slideBar.GetComponent<UIScrollBar>().value = 0f;
        
    }
}
