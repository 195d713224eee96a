using UnityEngine;
using static MissionScene;

/// <summary>
/// Unity's part of the "Ranking" scene: the objects the scripts look up by name. One ranking cell (RankingManager
/// clones the other 49), the scores, the name field, the week/all buttons and the result pop-up.
/// </summary>
public static class RankingScene
{
	/// <summary>The loader of level "Ranking".</summary>
	public static void Build()
	{
		GameObject scroll = Make("ScrollView01", null, typeof(UIGrid));
		GameObject cell = Make("Cell01", scroll, typeof(UISprite));
		foreach (string part in new[] { "RankNum", "RankName", "RankScore" }) Make(part, cell, typeof(UILabel));
		Make("BackGround", null, typeof(UISprite));
		Make("CurrentScore", null, typeof(UILabel));
		Make("HighScore", null, typeof(UILabel));
		Make("InputText", Make("InputField", null, typeof(UIInput)), typeof(UILabel));
		Make("rank_week", null, typeof(UISprite));
		Make("rank_all", null, typeof(UISprite));
		Make("popLabel", Make("pop", null, typeof(popManager)), typeof(UILabel));
		Make("RankingManager", null, typeof(RankingManager));
	}

	/// <summary>The text of a cell's part (RankNum, RankName, RankScore); cell 0 is the first row.</summary>
	public static string Cell(int i, string part)
	{
		return GameObject.Find("ScrollView01").transform.GetChild(i).FindChild(part).GetComponent<UILabel>().text;
	}

	/// <summary>Whether the ranking rows show (RankingManager hides them while loading and under the pop-up).</summary>
	public static bool Shown { get { return GameObject.Find("ScrollView01").transform.GetChild(0).gameObject.activeSelf; } }
}
