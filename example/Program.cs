using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: `dotnet run --project example -- [mission 1..10]` goes through the game as a player meets it, with
/// the game server stand-in in-process on a free loopback port. It loads the mission scene and plays it with
/// taps: a tap on the nearest titan's neck fires the anchor, a drag pulls the player in until the neck is hit
/// (the drag shortens once the player is up at the neck; an anchor that lands off the neck is let go); a titan
/// off screen is turned to with taps on the ground. A player who kills nothing for 60 s presses BACK.
/// Prints the subtitles and the HUD as they change (the elapsed time every 5 s) and the level it ends on.
/// Then Ranking: the pop-up, the scores, a tap on the pop-up and the rows once loaded, then top; then the
/// menu: play, and each mission tile open or locked.
/// </summary>
public static class Program
{
	const float dt = 1f / 30f;

	public static int Main(string[] args)
	{
		int mission = 1;
		if (args.Length > 0 && (!int.TryParse(args[0], out mission) || mission < 1 || mission > 10))
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- [mission 1..10]");
			return 2;
		}
		TextWriter output = Console.Out;
		Console.SetOut(TextWriter.Null);   // the scripts' own prints stay in Host.Log, the server's are dropped

		Host.Reset();
		Server.Start(0, DataBaseAccesser.PASS, new string[0]);
		DataBaseAccesser.SERVER = Server.Address;
		// The levels the scripts load by name.
		Host.OnLevel("main_minimal", MissionScene.Build);
		Host.OnLevel("Ranking", RankingScene.Build);
		Host.OnLevel("menu", MenuScene.Build);
		MissionScene.Load(mission);   // and "main"
		output.WriteLine("mission " + mission + ", level " + Application.loadedLevelName);
		string sub = "", condition = "", count = "";
		bool failed = false;
		float nextHud = 0f;
		var player = new Player(output);
		while (Application.loadedLevelName == "main" && Time.time < 900f)
		{
			Host.Frame(dt);
			if (Application.loadedLevelName != "main") break;
			float t = Time.time;
			GameManager g = GameObject.Find("GameManager").GetComponent<GameManager>();
			if (g.sub.text != sub && g.sub.text != "") output.WriteLine(Stamp(t) + "sub: " + g.sub.text);
			if (g.condition.text != condition) output.WriteLine(Stamp(t) + "condition: " + g.condition.text);
			if (g.num.text != count) output.WriteLine(Stamp(t) + "titans: " + g.num.text);
			if (g.failed.activeSelf && !failed) output.WriteLine(Stamp(t) + "shown: " + g.failed.GetComponent<UILabel>().text);
			if (g.elapsed.text != "" && t >= nextHud)
			{
				output.WriteLine(Stamp(t) + g.elapsed.text.Replace("\n", " "));
				nextHud = t + 5f;
			}
			sub = g.sub.text;
			condition = g.condition.text;
			count = g.num.text;
			failed = g.failed.activeSelf;
			// Play is on while the back button shows.
			if (g.back.activeSelf) player.Step();
		}
		output.WriteLine(Stamp(Time.time) + "level " + Application.loadedLevelName + " (mission " + RankingUtils.missionNumber
			+ ", time " + RankingUtils.time.ToString("F1") + ", titans killed " + RankingUtils.titan_standard + "+" + RankingUtils.titan_odds
			+ ", mission_" + mission + " = " + PlayerPrefs.GetInt("mission_" + mission) + ")");
		if (Application.loadedLevelName != "Ranking" || !Ranking(output)) return 1;
		Menu(output);
		return 0;
	}

	/// <summary>The Ranking scene: what it shows, a tap on the pop-up, the rows once loaded, then top.</summary>
	static bool Ranking(TextWriter output)
	{
		Host.Frame(dt);
		output.WriteLine(Stamp(Time.time) + "pop-up: " + Label("popLabel").Replace("\n", ", "));
		output.WriteLine(Stamp(Time.time) + "current " + Label("CurrentScore") + ", high score " + Label("HighScore"));
		output.WriteLine(Stamp(Time.time) + "tap on the pop-up");
		GameObject.Find("pop").SendMessage("OnClick");
		for (int n = 0; !RankingScene.Shown; n++)
		{
			if (n == 1000) { output.WriteLine(Stamp(Time.time) + "the ranking did not load"); return false; }
			Host.Frame(dt);
			Thread.Sleep(10);
		}
		output.WriteLine(Stamp(Time.time) + "ranking (week):");
		if (RankingScene.Cell(0, "RankName") == "--") output.WriteLine("        (no rows)");
		for (int i = 0; i < 50 && RankingScene.Cell(i, "RankName") != "--"; i++)
			output.WriteLine("        " + RankingScene.Cell(i, "RankNum") + ". " + RankingScene.Cell(i, "RankName") + " " + RankingScene.Cell(i, "RankScore"));
		output.WriteLine(Stamp(Time.time) + "top pressed");
		GameObject.Find("RankingManager").SendMessage("topButton");
		Host.Frame(dt);
		output.WriteLine(Stamp(Time.time) + "level " + Application.loadedLevelName);
		return Application.loadedLevelName == "menu";
	}

	/// <summary>The menu scene: play pressed, then each mission tile as it shows, open or locked.</summary>
	static void Menu(TextWriter output)
	{
		Host.Run(1f, dt);
		output.WriteLine(Stamp(Time.time) + "play pressed");
		GameObject.Find("play").SendMessage("onClick");
		Host.Run(2.2f, dt);
		for (int i = 1; i <= 10; i++)
		{
			Texture tile = GameObject.Find("mission_" + i).GetComponent<GUITexture>().texture;
			output.WriteLine("        mission " + i + (tile.name.StartsWith("mission_locked") ? " locked" : " open"));
		}
	}

	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	static string Stamp(float t) { return "[" + t.ToString("F1").PadLeft(5) + "] "; }

	/// <summary>The player's hand: one mouse, one decision per frame.</summary>
	class Player
	{
		readonly TextWriter output;
		Kyojin aim;
		Vector3 tap;
		float pressed = -1f, lastTap = -10f, lastKill;
		bool holding;

		public Player(TextWriter output) { this.output = output; lastKill = Time.time; }

		public void Step()
		{
			float t = Time.time;
			MainChara me = GameObject.Find("player").GetComponent<MainChara>();
			if (holding)
			{
				Vector3 neck = aim.findNeck().transform.position;
				// Let go once the neck is hit, or the anchor missed the neck (to tap again).
				if (aim.isKilled || t - pressed > 6f || me.render.nowAnchor == null && t - pressed > 1f || me.render.isStop && !me.render.isAnchoredToNeck)
				{
					if (aim.isKilled) { lastKill = t; output.WriteLine(Stamp(t) + "killed " + aim.name + " at the neck"); }
					Host.SetMouseButton(0, false);
					holding = false;
				}
				else if (me.render.isStop)
				{
					float pull = me.transform.position.y > neck.y - 3f ? 30f : 100f;
					Host.SetMouse(tap + new Vector3(0f, -pull, 0f));
				}
				return;
			}
			Host.SetMouseButton(0, false);
			if (t - lastKill > 60f)
			{
				output.WriteLine(Stamp(t) + "BACK pressed");
				MissionScene.Click("o_back", "onBack");
				lastKill = float.MaxValue;
				return;
			}
			Kyojin target = Nearest(me.transform.position);
			if (target == null || me.transform.position.y > me.groundLevel + 0.5f || t - lastTap < 0.6f) return;
			lastTap = t;
			tap = Camera.main.WorldToScreenPoint(target.findNeck().transform.position);
			if (OnScreen(tap))
			{
				aim = target;
				holding = true;
				pressed = t;
				output.WriteLine(Stamp(t) + "tap on the neck of " + target.name);
			}
			else
			{
				// Turn toward it: a tap on the ground on its side (near the screen's edge when it is behind).
				Vector3 to = target.transform.position - me.transform.position;
				tap = Camera.main.WorldToScreenPoint(me.transform.position + 8f * new Vector3(to.x, 0f, to.z).normalized);
				if (!OnScreen(tap))
				{
					bool right = Vector3.Cross(me.transform.forward, to).y > 0f;
					tap = new Vector3(right ? Screen.width * 0.9f : Screen.width * 0.1f, Screen.height * 0.2f, 0f);
				}
				lastTap = t + 1f;   // and wait for the camera to swing round
			}
			Host.SetMouse(tap);
			Host.SetMouseButton(0, true);
		}

		static bool OnScreen(Vector3 p) { return p.z > 0f && p.x > 0f && p.x < Screen.width && p.y > 0f && p.y < Screen.height; }

		static Kyojin Nearest(Vector3 from)
		{
			Kyojin best = null;
			if (Kyojin.kyojins == null) return null;
			foreach (GameObject o in Kyojin.kyojins)
			{
				Kyojin k = o.GetComponent<Kyojin>();
				if (k.isKilled) continue;
				if (best == null || Vector3.Distance(from, o.transform.position) < Vector3.Distance(from, best.transform.position)) best = k;
			}
			return best;
		}
	}
}
