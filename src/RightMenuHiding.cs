/*
 * Slides the right menu out or back by 0.3 through ScreenUtil.moveUI. Each call first sets the
 * anchor's x offset to its starting point, so every slide begins from a known place.
 */
using UnityEngine;

// 右メニューを右へ隠す / 戻す (CharactorSelect の左メニューと対になる)
public class RightMenuHiding : MonoBehaviour {

	public void hide() {
		UIAnchor anchor = GetComponent<UIAnchor>();
		// x を 0 に戻してから +0.3 動かす
		anchor.relativeOffset = new Vector2(0, anchor.relativeOffset.y);
		ScreenUtil.moveUI(this.gameObject, new Vector2(0.3f, 0), 0.9f, ScreenUtil.CURVEMODE_EASEIN, false, 0);
	}

	public void show() {
		UIAnchor anchor = GetComponent<UIAnchor>();
		// 隠れた位置 0.3 から -0.3 動かして 0 に戻す
		anchor.relativeOffset = new Vector2(0.3f, anchor.relativeOffset.y);
		ScreenUtil.moveUI(this.gameObject, new Vector2(-0.3f, 0), 1.8f, ScreenUtil.CURVEMODE_EASEOUT, false, 0);
	}
}
