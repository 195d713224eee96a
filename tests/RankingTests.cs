/*
 * Drives the Ranking scene and the follow campaign through frames and sent messages against an
 * HTTP server run in-process, then checks labels, sprites, PlayerPrefs and database rows. The
 * constructor resets the host, starts the server and points DataBaseAccesser at it, and resets the
 * static flags and RankingUtils values the scene reads; xUnit builds a new instance per test and
 * calls Dispose afterwards, so each test gets its own server. Rank seeds rows, Scene builds the
 * scene and runs its first frame, and Until pumps frames while a load completes. All tests share
 * static game state, which is why the assembly disables test parallelization.
 */
using System;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

// The Ranking scene and the follow campaign against the game server stand-in, run in-process on a free port.
public class RankingTests : IDisposable
{
	HttpListener server;
	GameObject scroll, pop, manager;

	public RankingTests()
	{
		Host.Reset();
		// Port 0 lets the system pick a free port, and Server.Address is read back afterwards so
		// the accesser targets whichever port was chosen; "alice" is the name the follow test
		// expects to be accepted.
		server = Server.Start(0, DataBaseAccesser.PASS, new[] { "alice" });
		DataBaseAccesser.SERVER = Server.Address;
		GameManager.isGameClear = popManager.popShowing = popManager.finishFlag = false;
		RankingManager.rankingViewMode = RankingManager.MODE_WEEK;
		RankingUtils.mode = RankingUtils.MODE_USUAL;
		RankingUtils.missionNumber = 3;
		// A time of 65.5 seconds is what the clear test sees formatted as "1:05.5".
		RankingUtils.time = 65.5f;
	}

	public void Dispose() { server.Close(); }

	// A row of the ranking of mission 3, seeded on the stand-in's database: of this week, or days ago.
	static void Rank(string name, float time, string id, int daysAgo = 0)
	{
		// Rows carry mission "mi_new_3" and a local timestamp daysAgo days back; a daysAgo of 8 is
		// used to push a row out of the week view.
		Server.Query("INSERT INTO melvolor_ranking.TOBATSURANK VALUES ($0, $1, $2, $3, $4)", name, time, id, DateTime.Now.AddDays(-daysAgo).ToString("yyyy/MM/dd HH:mm:ss"), "mi_new_3");
	}

	// The Ranking scene and its first frame; without the pop-up, the rows show as soon as they load.
	void Scene(bool withPop = true)
	{
		RankingScene.Build();
		scroll = GameObject.Find("ScrollView01");
		pop = GameObject.Find("pop");
		manager = GameObject.Find("RankingManager");
		// This is set before the first frame so the scene starts with the pop-up state the test
		// wants.
		pop.SetActive(withPop);
		Host.Frame();
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	static string Cell(int i, string part) { return RankingScene.Cell(i, part); }
	static bool Shown { get { return RankingScene.Shown; } }

	// Frames until the load the scene waits for has ended and shows, bounded.
	static void Until(Func<bool> done)
	{
		for (int n = 0; !done(); n++)
		{
			// There are at most 500 rounds of one frame plus 10 ms of sleep, about five seconds,
			// before the test fails; the sleep gives the server's thread time to answer.
			Assert.True(n < 500, "timed out");
			Host.Frame();
			Thread.Sleep(10);
		}
	}

	static string Sprite(string name) { return GameObject.Find(name).GetComponent<UISprite>().spriteName; }

	[Fact]
	public void PopUpShowsCountsOverTheRankingAndClosingLoadsTheWeek()
	{
		RankingUtils.titan_standard = 5;
		RankingUtils.titan_odds = 2;
		RankingUtils.rings = 3;
		Rank("taro", 30.5f, "other");
		Scene();
		Assert.Equal("通常種 : 5\n奇行種 : 2\nリング : 3", Text("popLabel"));
		// The rows load under the open pop-up, but the extra frame shows they stay hidden until
		// the pop-up is clicked.
		Until(() => Cell(0, "RankName") == "taro");
		Host.Frame();
		Assert.False(Shown);
		pop.SendMessage("OnClick");
		Until(() => Shown);
		Assert.False(pop.activeSelf);
		Assert.Equal("weekly_red", Sprite("rank_week"));
	}

	[Fact]
	public void ClearSavesTheBestRegistersTheRunAndShowsTheStoredRows()
	{
		// The stored best of 100 is worse than this run's 65.5, so both labels read "1:05.5" and
		// the pref is overwritten.
		PlayerPrefs.SetFloat("HighScore_new_mi_3", 100f);
		PlayerPrefs.SetString("PlayerName", "hanako");
		Rank("taro", 30.5f, "other");
		Rank("hanako", 100f, Host.DeviceId);
		GameManager.isGameClear = true;
		Scene();
		Assert.Equal("1:05.5", Text("CurrentScore"));
		Assert.Equal("1:05.5", Text("HighScore"));
		Assert.Equal(65.5f, PlayerPrefs.GetFloat("HighScore_new_mi_3"));
		Assert.Equal("hanako", Text("InputText"));
		pop.SendMessage("OnClick");
		Until(() => Shown);
		// taro's 30.5 ranks first and hanako's own row, lowered from 100 to 65.5, ranks second;
		// the remaining rows up to 50 are filled with "--".
		Assert.Equal(new[] { "1", "taro", "0:30.5" }, new[] { Cell(0, "RankNum"), Cell(0, "RankName"), Cell(0, "RankScore") });
		Assert.Equal(new[] { "2", "hanako", "1:05.5" }, new[] { Cell(1, "RankNum"), Cell(1, "RankName"), Cell(1, "RankScore") });
		Assert.Equal(new[] { "--", "--", "--" }, new[] { Cell(49, "RankNum"), Cell(49, "RankName"), Cell(49, "RankScore") });
		Assert.Equal(50, scroll.transform.childCount);
		Assert.Equal("hanako,65.5,mi_new_3", Server.Query("SELECT name, time, mission FROM melvolor_ranking.TOBATSU1 WHERE id = $0", Host.DeviceId));
		Assert.Equal("65.5", Server.Query("SELECT time FROM melvolor_ranking.TOBATSURANK WHERE id = $0", Host.DeviceId));
	}

	[Fact]
	public void FailureShowsNoScoresHidesTheNameAndLoadsTheWeek()
	{
		Rank("taro", 30.5f, "other");
		// Without a clear, the scores read "--:--" and the name input is absent.
		Scene(false);
		Assert.Equal("--:--", Text("CurrentScore"));
		Assert.Equal("--:--", Text("HighScore"));
		Assert.Null(GameObject.Find("InputField"));
		Until(() => Shown);
		Assert.Equal("taro", Cell(0, "RankName"));
		Assert.Equal("--", Cell(1, "RankName"));
	}

	[Fact]
	public void WeekAndAllReloadAndMarkTheirButtonOnce()
	{
		Rank("shiro", 5f, "o", 8);   // older than a week: in all only
		Scene(false);
		Until(() => Shown);
		// The only row is 8 days old, so the week view is empty.
		Assert.Equal("--", Cell(0, "RankName"));
		Rank("jiro", 20f, "j");
		manager.SendMessage("rankAllButton");
		// The sprites switch as soon as the button is pressed, before the reload finishes.
		Assert.Equal(new[] { "weekly", "all_red" }, new[] { Sprite("rank_week"), Sprite("rank_all") });
		Until(() => Shown);
		Assert.Equal(new[] { "shiro", "jiro" }, new[] { Cell(0, "RankName"), Cell(1, "RankName") });
		Rank("saburo", 10f, "s");
		// Pressing the already-marked button leaves the rows shown with no reload, so saburo stays
		// out until the week view loads.
		manager.SendMessage("rankAllButton");
		Assert.True(Shown);
		manager.SendMessage("rankWeekButton");
		Assert.Equal(new[] { "weekly_red", "all" }, new[] { Sprite("rank_week"), Sprite("rank_all") });
		Until(() => Shown);
		// Week order is by time: saburo's 10 before jiro's 20, with shiro excluded by age.
		Assert.Equal(new[] { "saburo", "jiro" }, new[] { Cell(0, "RankName"), Cell(1, "RankName") });
		manager.SendMessage("rankWeekButton");
		Assert.True(Shown);
	}

	[Fact]
	public void NameSubmitChecksLengthAndOwnerThenSavesAndReloads()
	{
		Rank("taro", 30.5f, "other");
		GameManager.isGameClear = true;
		Scene();
		pop.SendMessage("OnClick");
		Until(() => Shown);
		// With PlayerName empty, the registered run is listed as "guest".
		Assert.Equal("guest", Cell(1, "RankName"));
		UILabel typed = GameObject.Find("InputText").GetComponent<UILabel>();
		// An eight-character name and a taken name each raise exactly one dialog label, and after
		// OK two frames clear it; PlayerName stays empty after both.
		foreach (string[] c in new[] { new[] { "abcdefgh", "七文字以下で入力してください。" }, new[] { "taro", "既に使用されている名前です。" } })
		{
			typed.text = c[0];
			manager.SendMessage("submitButton");
			Host.Frame();
			Assert.Equal(new[] { c[1] }, Host.Labels);
			Host.PressButton("OK");
			Host.Frame();
			Host.Frame();
			Assert.Empty(Host.Labels);
		}
		Assert.Equal("", PlayerPrefs.GetString("PlayerName"));
		typed.text = "ha+na&k";   // reaches the server as typed
		manager.SendMessage("submitButton");
		// Saving happens before any frame runs: the pref and the server row are already updated
		// when SendMessage returns.
		Assert.Equal("ha+na&k", PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("ha+na&k", Server.Query("SELECT name FROM melvolor_ranking.TOBATSURANK WHERE id = $0", Host.DeviceId));
		Until(() => Shown);
		Assert.Equal("ha+na&k", Cell(1, "RankName"));
	}

	[Fact]
	public void TopGoesToMenuAndRetryShowsTipsAndReplaysTheMission()
	{
		Scene(false);
		Until(() => Shown);
		manager.SendMessage("retryButton");
		Assert.NotNull(GameObject.Find("tipsView"));
		Host.Frame();
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Equal(3, GameManager.MissionCode);
		Assert.False(TargetGameManager.isTargetGame);

		RankingUtils.missionNumber = 3;
		Scene(false);
		Until(() => Shown);
		manager.SendMessage("topButton");
		Host.Frame();
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(0, RankingUtils.missionNumber);
	}

	static GameObject Campaign()
	{
		// The objects TwitterManager finds by name; after the first frame "succeed" and "error"
		// are inactive, which is why GameObject.Find returns null for them.
		foreach (string name in new[] { "1", "succeed", "error" }) new GameObject(name);
		MissionScene.Make("twitterLabel", null, typeof(UILabel));
		GameObject twitter = MissionScene.Make("TwitterManager", null, typeof(TwitterManager));
		Host.Frame();
		return twitter;
	}

	[Fact]
	public void FollowCampaignGivesTheCharacterToFollowers()
	{
		GameObject twitter = Campaign();
		GameObject first = GameObject.Find("1");
		Assert.Null(GameObject.Find("succeed"));
		Assert.Null(GameObject.Find("error"));
		twitter.SendMessage("onFollow");
		Assert.Equal(new[] { "https://twitter.com/example_game" }, Host.OpenedUrls);
		UILabel typed = GameObject.Find("twitterLabel").GetComponent<UILabel>();
		typed.text = "bob";
		twitter.SendMessage("onPresent");
		GameObject error = GameObject.Find("error");
		Assert.NotNull(error);
		Assert.Equal(0, PlayerPrefs.GetInt("character_1"));
		// The pref is reset on each pass, so the name with and without "@" must each grant 100 by
		// itself.
		foreach (string name in new[] { "alice", "@alice" })
		{
			PlayerPrefs.SetInt("character_1", 0);
			typed.text = name;
			twitter.SendMessage("onPresent");
			Assert.Equal(100, PlayerPrefs.GetInt("character_1"));
			Assert.False(error.activeSelf);
			Assert.False(first.activeSelf);
			Assert.NotNull(GameObject.Find("succeed"));
		}
		twitter.SendMessage("onBack");
		Host.Frame();
		Assert.Equal("menu", Application.loadedLevelName);

		// The grant persists: a new campaign opens directly on "succeed", with "1" gone.
		Campaign();
		Assert.NotNull(GameObject.Find("succeed"));
		Assert.Null(GameObject.Find("1"));
	}

	[Fact]
	public void DataBaseAccesserSplitsRowsAndFailsOnAWrongPassword()
	{
		Server.Query("INSERT INTO melvolor_ranking.TOBATSU1 (name, time) VALUES ($0, $1), ($2, $3)", "a", 2.5, "b", 1.5);
		string[] rows = DataBaseAccesser.http2dataSync("SELECT name, time FROM melvolor_ranking.TOBATSU1 ORDER BY time");
		// Rows come back as comma-joined fields in query order, and a DELETE returns an empty
		// array.
		Assert.Equal(new[] { "b,1.5", "a,2.5" }, rows);
		Assert.Equal(new[] { "a", "2.5" }, DataBaseAccesser.splitRecord(rows[1]));
		Assert.Empty(DataBaseAccesser.http2dataSync("DELETE FROM melvolor_ranking.TOBATSU1"));
		string pass = DataBaseAccesser.PASS;
		DataBaseAccesser.PASS = "wrong";
		try { Assert.Null(DataBaseAccesser.http2dataSync("SELECT name FROM melvolor_ranking.TOBATSU1")); }
		finally { DataBaseAccesser.PASS = pass; }
		Assert.Matches("^[0-9A-Za-z]{300}$", DataBaseAccesser.getUniqueString(300));
	}
}
