/*
 * Lets the player pick a graphics quality level stored in PlayerPrefs under "Quality", with 0, 1
 * and 2 meaning high, mid and low. Start checks the toggle that matches the stored value, writing
 * 0 when nothing is stored. onQuality shows the settings panel and hides the character select's
 * left menu. okButton saves the checked toggle, brings the left menu back and hides the panel.
 */
using UnityEngine;

public class qualityManager : MonoBehaviour {
    UIToggle high;
    UIToggle mid;
    UIToggle low;
    GameObject qualityMenu;
    public GameObject charactorSelect;
	// Use this for initialization
	void Start () {
        qualityMenu = GameObject.Find("quality_setting");

        high = GameObject.Find("check_high").GetComponent<UIToggle>();
        mid = GameObject.Find("check_mid").GetComponent<UIToggle>();
        low = GameObject.Find("check_low").GetComponent<UIToggle>();
        if (!PlayerPrefs.HasKey("Quality")) {
            PlayerPrefs.SetInt("Quality", 0);
            high.value = true;
        }
        else if (PlayerPrefs.GetInt("Quality") == 0)
        {
            high.value = true;
        }
        else if (PlayerPrefs.GetInt("Quality") == 1)
        {
            mid.value = true;
        }
        else if (PlayerPrefs.GetInt("Quality") == 2)
        {
            low.value = true;
        }

        // The panel starts at a horizontal anchor offset of -0.2, the same value show() sets
        // before it slides by +0.3.
        qualityMenu.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.2f, qualityMenu.GetComponent<UIAnchor>().relativeOffset.y);
	}
    //OKを押した時
    void okButton() {
        GameObject.Find("SEManager").GetComponent<AudioSource>().Play();
        //チェックに応じて品質を変更する.
        if (high.value) {
            PlayerPrefs.SetInt("Quality", 0);
        }
        else if (mid.value)
        {
            PlayerPrefs.SetInt("Quality", 1);
        }
        else if (low.value)
        {
            PlayerPrefs.SetInt("Quality", 2);
        }
        else {
        }
        charactorSelect.GetComponent<CharactorSelect>().showLeftMenu();
        hide();        
    }
    //クオリティが押された時
    void onQuality() {
        GameObject.Find("SEManager").GetComponent<AudioSource>().Play();
        show();
        charactorSelect.GetComponent<CharactorSelect>().hideLeftMenu();
    }
    //メニューを隠す.
    void hide() {
        // 0.1 is -0.2 plus the 0.3 that show() moves by, and hide() then moves by -0.3, the
        // reverse step.
        qualityMenu.GetComponent<UIAnchor>().relativeOffset = new Vector2(0.1f, qualityMenu.GetComponent<UIAnchor>().relativeOffset.y);
        ScreenUtil.moveUI(qualityMenu, new Vector2(-0.3f, 0), 0.9f ,
								ScreenUtil.CURVEMODE_EASEIN, false, 0);
    }
    //メニューを表示する.
    void show()
    {
       qualityMenu.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.2f, qualityMenu.GetComponent<UIAnchor>().relativeOffset.y);
       ScreenUtil.moveUI(qualityMenu, new Vector2(0.3f, 0), 0.9f,
                               ScreenUtil.CURVEMODE_EASEOUT, false, 0);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
