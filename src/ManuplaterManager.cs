/*
 * Holds static camera settings: the current mode is one of two integer codes and is automatic by
 * default.
 */
using UnityEngine;

// カメラ操作モードの設定 (自動 / 手動)
public class ManuplaterManager {

	public static int CAMERA_AUTO = 0;
	public static int CAMERA_MANUAL = 1;
	public static int cameraMode = CAMERA_AUTO;
	public static bool isSettingDisplayed = false;

	// 手動カメラ操作用に取っておく左下の範囲 (画面に対する割合)
	public static Vector2 getUnSize() {
		return new Vector2(0.3f, 0.3f);
	}
}
