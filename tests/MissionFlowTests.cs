/*
 * Plays whole missions in scene main, from load through intro, play and clear or failure, until
 * the Ranking level loads. It checks what GameManager, read through G, shows and stores at each
 * stage. Time moves in fixed frames of dt, and conditions are polled with RunUntil under a time
 * limit. Cleared missions store 100 under their mission_N pref, and failed or abandoned ones leave
 * it at 0. Before the switch, RankingUtils receives the mission number and the time.
 */
using System;
using UnityEngine;
using Xunit;

// A mission in the scene "main" from its first frame to the Ranking level, through GameManager as the scene
// (example/MissionScene) joins it. Kills use Kyojin.killed, the game's own kill path.
public class MissionFlowTests : MissionTests
{
	/// <summary>
	/// Hides MissionTests.Load for this class only; the extra frame means each test begins from a
	/// scene that has run once.
	/// </summary>
	static new void Load(int mission)
	{
		MissionTests.Load(mission);
		Host.Frame(dt);
	}

	/// <summary>
	/// The back button becomes active when play starts, so waiting on this waits out the intro.
	/// </summary>
	static bool Playing() { return G.back.activeSelf; }

	/// <summary>Line i of a Resources text, without its "/start-end" part.</summary>
	static string Line(string file, int i)
	{
		// Splits on '\n' and keeps the text before the first '/', so "Go/0-3" gives "Go". An index
		// past the last line throws.
		return Resources.Load<TextAsset>(file).text.Split('\n')[i].Split('/')[0];
	}

	static void KillAll()
	{
		foreach (GameObject k in Kyojin.kyojins) k.GetComponent<Kyojin>().killed();
	}

	[Fact]
	public void IntroPlayClearThenRanking()
	{
		Load(1);
		Host.Run(1f, dt);
		Assert.Equal(Line("mission_1_en", 0), G.sub.text);
		Assert.Equal("SKIP", G.retry.text);
		Assert.NotNull(GameObject.Find("o_title"));
		Assert.False(GameObject.Find("bgm").GetComponent<AudioSource>().isPlaying);
		Host.Run(2.5f, dt);
		Assert.Equal(Line("mission_1_en", 1), G.sub.text);

		Assert.True(RunUntil(Playing, 3f));   // "<start>" at 5.5 s
		Host.Frame(dt);
		// From the first frame of play the music runs, the stage is instantiated, the title is
		// gone, the button reads RETRY, and the count shows both titans.
		Assert.True(GameObject.Find("bgm").GetComponent<AudioSource>().isPlaying);
		Assert.All(Kyojin.kyojins.ToArray(), k => Assert.False(((GameObject)k).GetComponent<Kyojin>().allstop));
		Assert.NotNull(GameObject.Find("stage_normal(Clone)"));
		Assert.Null(GameObject.Find("o_title"));
		Assert.True(G.skip.activeSelf);
		Assert.Equal("RETRY", G.retry.text);
		Assert.Equal(Line("string_en", 0), G.condition.text);
		Assert.Equal("2/2", G.num.text);
		Host.Run(1f, dt);
		// Elapsed time counts from the start of play, not from load, so one second in it reads
		// "1.".
		Assert.StartsWith("ELAPSED TIME\n1.", G.elapsed.text);
		Assert.True(RunUntil(() => G.sub.text == Line("mission_1_en", 3), 3f));

		KillAll();
		Assert.True(RunUntil(() => GameManager.isGameClear, 2.5f));   // 2.1 s after the last death
		Host.Frame(dt);
		// Clearing stores mission_1 at 100, shows 0/2 and shows the complete banner.
		Assert.Equal(100, PlayerPrefs.GetInt("mission_1"));
		Assert.Equal("0/2", G.num.text);
		Assert.True(G.complete.activeSelf);
		Assert.True(RunUntil(() => G.sub.text == Line("mission_1_en", 5), 3f));
		Assert.True(RunUntil(() => G.sub.text == Line("mission_1_en", 6), 5f));
		UISprite black = G.black;
		Assert.True(RunUntil(() => Application.loadedLevelName == "Ranking", 10f));
		Assert.True(black.alpha > 0.95f);   // blacked out
		Assert.Equal(1, RankingUtils.missionNumber);
		// The ranking receives the time played at clear, here a little over 3 s counted from play
		// start, not the time since load.
		Assert.Equal(GameManager.clearedTime, RankingUtils.time);
		Assert.InRange(RankingUtils.time, 3.1f, 3.4f);
	}

	[Fact]
	public void TitanInTheGoalFailsTheMission()
	{
		Load(3);
		Assert.True(RunUntil(Playing, 7f));
		float playing = Time.time;
		((GameObject)Kyojin.kyojins[0]).transform.position = new Vector3(30f, 0f, 790f);
		Host.Frame(dt);
		Assert.True(GameManager.isGameOverWithGoal);
		Assert.Equal(0.3f, Time.timeScale);
		Assert.Equal(0.2f, GameObject.Find("blood").GetComponent<GUITexture>().color.a);
		Host.Frame(dt);
		Assert.True(G.failed.activeSelf);
		Assert.Equal("MISSION FAILED", G.failed.GetComponent<UILabel>().text);
		// After a failure the retry button reads BACK and leads to Ranking, while mission_3 stays
		// 0.
		Assert.Equal("BACK", G.retry.text);
		Assert.True(MissionScene.Click("o_retry", "onRetry"));
		Assert.InRange(RankingUtils.time, 0f, Time.time - playing);   // the time played, not the clock
		Assert.True(RunUntil(() => Application.loadedLevelName == "Ranking", 5f));
		Assert.Equal(3, RankingUtils.missionNumber);
		Assert.Equal(0, PlayerPrefs.GetInt("mission_3"));
	}

	[Fact]
	public void SkipRetryReloadsWithoutIntroThenSkipAndBack()
	{
		Load(1);
		Host.Run(1f, dt);
		Assert.Equal("SKIP", G.retry.text);
		GameManager first = G;
		// During the intro the button reads SKIP, and clicking it reloads main.
		Assert.True(MissionScene.Click("o_retry", "onRetry"));
		Host.Frame(dt);   // "main" loaded again
		Assert.Equal("main", Application.loadedLevelName);
		Host.Frame(dt);
		// The reload creates a new GameManager, and it starts play at once with the RETRY label.
		Assert.NotSame(first, G);
		Assert.True(Playing());   // no intro: play starts at once
		Assert.Equal("RETRY", G.retry.text);
		Assert.Null(GameObject.Find("o_title"));
		Assert.True(RunUntil(() => G.sub.text == Line("mission_1_en", 3), 2f));

		Assert.True(MissionScene.Click("o_skip", "onSkip"));
		Host.Run(4f, dt);
		// Four seconds after onSkip the subtitle is empty.
		Assert.Equal("", G.sub.text);
		Assert.True(MissionScene.Click("o_back", "onBack"));
		Host.Frame(dt);
		Assert.Equal("Ranking", Application.loadedLevelName);
		// Leaving with onBack still hands the mission number to Ranking but sets no clear.
		Assert.Equal(1, RankingUtils.missionNumber);
		Assert.False(GameManager.isGameClear);
	}

	[Fact]
	public void Mission8ClearsAtTwentyKills()
	{
		Load(8);
		Assert.True(RunUntil(Playing, 7f));
		// Each pass first checks that the mission has not cleared, then kills the first living
		// titan and breaks so that only one dies. After 19 kills and half a second the mission is
		// still running.
		for (int i = 0; i < 20; i++)
		{
			Assert.False(GameManager.isGameClear);
			foreach (GameObject k in Kyojin.kyojins)
				if (!k.GetComponent<Kyojin>().isKilled)
				{
					k.GetComponent<Kyojin>().killed();
					break;
				}
			Host.Run(0.5f, 0.25f);
		}
		Assert.True(GameManager.isGameClear);
		Assert.Equal(20, Kyojin.kill_num_of_normal);
		Assert.Equal(100, PlayerPrefs.GetInt("mission_8"));
		Assert.True(RunUntil(() => Application.loadedLevelName == "Ranking", 10f));
		Assert.Equal(8, RankingUtils.missionNumber);
		// The normal-titan kill count is passed to RankingUtils.titan_standard.
		Assert.Equal(20, RankingUtils.titan_standard);
	}

	[Fact]
	public void Mission8FailsAfter300Seconds()
	{
		Load(8);
		Assert.True(RunUntil(Playing, 7f));
		// The test runs 299.5 s in half-second frames; the elapsed text shows seconds and the
		// limit, as "ELAPSED TIME\n299.x / 300".
		Host.Run(299.5f, 0.5f);
		Assert.StartsWith("ELAPSED TIME\n299.", G.elapsed.text);
		Assert.EndsWith(" / 300", G.elapsed.text);
		Assert.True(RunUntil(() => G.failed.activeSelf, 2f));
		Assert.Equal("MISSION FAILED", G.failed.GetComponent<UILabel>().text);
		Assert.True(RunUntil(() => Application.loadedLevelName == "Ranking", 5f));
		Assert.Equal(8, RankingUtils.missionNumber);
		Assert.Equal(0, PlayerPrefs.GetInt("mission_8"));
	}

	[Fact]
	public void Mission10ClearsAt480Seconds()
	{
		Load(10);
		Assert.True(RunUntil(Playing, 7f));
		Host.Run(479f, 0.5f);
		Assert.False(GameManager.isGameClear);
		// Frames of 0.05 s pin the clear to within 0.05 s of 480.
		Assert.True(RunUntil(() => GameManager.isGameClear, 2f, 0.05f));
		Assert.InRange(GameManager.clearedTime, 479.95f, 480.05f);
		Assert.Equal(100, PlayerPrefs.GetInt("mission_10"));
		Assert.True(RunUntil(() => Application.loadedLevelName == "Ranking", 15f));
		Assert.Equal(10, RankingUtils.missionNumber);

		Load(10);   // a frame hitch across 480 s clears too
		Assert.True(RunUntil(Playing, 7f));
		Host.Run(479f, 0.5f);
		// A frame that steps past 480 clears on that frame. With 0.4 s frames the clear lands at
		// 480.2, so clearedTime can exceed 480.
		Assert.True(RunUntil(() => GameManager.isGameClear, 2f, 0.4f));   // 479.4, 479.8, 480.2
		Assert.InRange(GameManager.clearedTime, 480f, 480.4f);
	}
}
