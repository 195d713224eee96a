/*
 * Inherits CameraFade's overlay; moveNormal walks every child of the object named missionselect,
 * each of which needs a mission component, and calls init to show it or gone to hide it.
 */
using UnityEngine;

// メニュー画面 ("Menu")。フェードは CameraFade の StartFade を使う。
public class menu : CameraFade {

	public GameObject missionView;
	public GameObject specialView;

	// ミッション一覧のタイルを出す / 消す
	public void moveNormal(bool show) {
		Transform parent = GameObject.Find("missionselect").transform;
		for (int i = 0; i < parent.childCount; i++) {
			mission m = parent.GetChild(i).gameObject.GetComponent<mission>();
			if (show) {
				m.init();
			} else {
				m.gone();
			}
		}
	}

	// スペシャルミッション一覧を出す / 消す
	public void moveSpecial(bool show) {
		specialView.SetActive(show);
	}
}
