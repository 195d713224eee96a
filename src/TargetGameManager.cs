/*
 * Static fields hold the target game's state program-wide; showScore only switches on
 * GameManager's completion object.
 */
using UnityEngine;
using System.Collections;

// ターゲット(リング)ゲームの状態
public class TargetGameManager {

	public static bool isTargetGame = false;
	public static ArrayList targets = new ArrayList();	// 残っているターゲット
	public static int gameNumber;
	public static int OriginalTargetNum;

	// クリア表示
	public static void showScore() {
		GameManager.instance.complete.SetActive(true);
	}
}
