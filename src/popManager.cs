/*
 * Start fills the first UILabel on this object or its children with RankingUtils' counts and
 * raises popShowing; a click hides the popup, lowers popShowing and raises finishFlag.
 */
using UnityEngine;

// ランキング画面の結果ポップアップ
public class popManager : MonoBehaviour {

	public static bool popShowing = false;
	public static bool finishFlag = false;

	void Start () {
		// 今回の討伐数 (GameManager.goRanking が RankingUtils に入れたもの)
		gameObject.GetComponentInChildren<UILabel>().text =
			"通常種 : " + RankingUtils.titan_standard + "\n" +
			"奇行種 : " + RankingUtils.titan_odds + "\n" +
			"リング : " + RankingUtils.rings;
		popShowing = true;
	}

	// タップで閉じる。RankingManager が週間ランキングを読み込む。
	void OnClick () {
		this.gameObject.SetActive(false);
		popShowing = false;
		finishFlag = true;
	}
}
