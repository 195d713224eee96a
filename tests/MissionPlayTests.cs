/*
 * Plays mission scenes by moving the host's mouse and touches to screen points that Camera.main
 * computes from world positions. It then checks the player (MainChara on "player"), its anchors
 * kept in render, titan state and spawning, the radar, the ring line, building culling and the
 * camera. Play waits for the back button, so every test that calls it starts in the play phase;
 * the mission-9 test calls Load instead to watch the intro. Press and Release each run one frame,
 * while Drag only moves the mouse, so a pull takes effect on the next frame a test runs. Named
 * boxes add what a test needs, and titans are placed by hand.
 */
using System;
using UnityEngine;
using Xunit;

// Play in the scene "main" (example/MissionScene) tapped with the host's mouse. What a test needs and the scene
// lacks (a wall, water, "bal", "invisible") is added here; titans are moved where their AI (not run) would walk.
public class MissionPlayTests : MissionTests
{
	/// <summary>
	/// The player is looked up again on every use, so after a reload P refers to the new scene's
	/// player.
	/// </summary>
	static MainChara P { get { return GameObject.Find("player").GetComponent<MainChara>(); } }
	static Kyojin K(string name) { return GameObject.Find(name).GetComponent<Kyojin>(); }
	static int Count { get { return Kyojin.kyojins.Count; } }
	/// <summary>
	/// Kyojin.kyojins keeps every titan, killed ones included, in spawn order. Nth(n) taken after a
	/// count of n is therefore the first titan made after that point.
	/// </summary>
	static Kyojin Nth(int i) { return ((GameObject)Kyojin.kyojins[i]).GetComponent<Kyojin>(); }

	static void Play(int mission)
	{
		Load(mission);
		// G can still be null in the first polls after a load, so it is checked before use.
		Assert.True(RunUntil(() => G != null && G.back.activeSelf, 7f));
	}

	static void Press(Vector3 world)
	{
		// WorldToScreenPoint returns pixel x and y plus depth, and the whole vector becomes the
		// mouse position.
		Host.SetMouse(Camera.main.WorldToScreenPoint(world));
		Host.SetMouseButton(0, true);
		Host.Frame(dt);
	}

	static void Release()
	{
		Host.SetMouseButton(0, false);
		Host.Frame(dt);
	}

	static void Tap(Vector3 world) { Press(world); Release(); }
	/// <summary>
	/// Moves the mouse down the screen by the given number of pixels; after Drag(300),
	/// GuiManager.getDistance reads 300.
	/// </summary>
	static void Drag(float pixels) { Host.SetMouse(Input.mousePosition + new Vector3(0f, -pixels, 0f)); }

	/// <summary>
	/// BoxCollider defaults to a unit cube, so localScale alone sets the box's size.
	/// </summary>
	static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = false)
	{
		GameObject g = new GameObject(name);
		g.transform.position = at;
		g.transform.localScale = size;
		g.AddComponent<BoxCollider>().isTrigger = trigger;
		return g;
	}

	static void Near(Vector3 expected, Vector3 actual, float within = 0.1f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, actual.ToString());
	}

	/// <summary>Anchors to a wall 20 ahead, pulls into it, kicks off it (the stand-in sends no contacts), lets go.</summary>
	static Vector3 KickOffWall(float height)
	{
		// Centred at half its height, the wall stands on y 0. Being 2 thick at z 421, its near
		// face is at z 420, where the anchor is aimed.
		GameObject wall = Box("Cube", new Vector3(200f, height / 2f, 421f), new Vector3(30f, height, 2f));
		wall.transform.parent = new GameObject("buildings").transform;
		Host.Frame(dt);
		Press(new Vector3(200f, 4f, 420f));
		// The pull starts only after the anchor has stopped.
		Assert.True(RunUntil(() => P.render.isStop, 1f));
		Drag(700f);
		Assert.True(RunUntil(() => P.transform.position.z > 419.5f, 3f));
		// A 700-pixel drag brings the player to the face within 3 s at a speed above 30.
		Assert.True(P.velocity.magnitude > 30f);
		Vector3 at = P.transform.position;
		// The contact normal points back toward the player. The returned position is where the
		// player met the wall.
		P.SendMessage("OnCollisionEnter", new Collision(wall.GetComponent<BoxCollider>(), new ContactPoint(at, Vector3.back)));
		Release();
		return at;
	}

	[Fact]
	public void TapOnGroundRunsSecondTapDashesAndSomeTapsDoNothing()
	{
		Play(1);
		MainChara p = P;
		Box("invisible", new Vector3(192f, 2f, 420f), new Vector3(4f, 4f, 1f));
		foreach (Vector3 w in new[] { p.transform.position + Vector3.up, new Vector3(192f, 2f, 419.5f), new Vector3(260f, 0f, 1000f) })
		{
			Tap(w);   // the player itself, "invisible", the ground 603 away (the reach is 500)
			Assert.Equal(0f, p.anim.GetFloat("V_Direction"));
			Assert.Equal(Vector3.forward, p.transform.forward);
			Assert.Empty(p.render.anchors);
			Host.Run(0.6f, dt);
		}

		// The offset (6, 0, 8) has length 10, so the expected facing is (0.6, 0, 0.8).
		Vector3 to = p.transform.position + new Vector3(6f, 0f, 8f), from = p.transform.position;
		Tap(to);
		Host.Run(0.2f, dt);
		Assert.Equal(1f, p.anim.GetFloat("V_Direction"));
		Near(new Vector3(0.6f, 0f, 0.8f), p.transform.forward, 0.05f);
		// Running shows in the animator and the facing, but velocity stays zero until the dash.
		Assert.Equal(Vector3.zero, p.velocity);
		Assert.False(p.anim.IsTriggerSet("isSliding"));
		Tap(to);   // 0.27 s after the first
		Assert.True(p.anim.IsTriggerSet("isSliding"));
		Assert.InRange(p.velocity.magnitude, 20f, 24f);   // 30 * runSpeed 0.8, less the ground's drag
		Near(new Vector3(0.6f, 0f, 0.8f), p.velocity.normalized, 0.05f);
		Assert.True(RunUntil(() => p.anim.GetFloat("V_Direction") == 0f, 1f));
		// The dash stops within a second, and the total ground covered from the first tap is 10 to
		// 10.5.
		Assert.InRange(Vector3.Distance(from, p.transform.position), 10f, 10.5f);
	}

	[Fact]
	public void AnchorFollowsMovingTitanPullGrowsWithDragReleaseDropsAll()
	{
		Play(1);
		MainChara p = P;
		Kyojin a = K("kyojin_a");
		// Pressing the titan's body creates one anchor at once.
		Press(new Vector3(200f, 5f, 458.5f));   // its body
		GameObject anchor = p.render.nowAnchor;
		Assert.NotNull(anchor.GetComponent<AnchorScript>());
		Assert.Single(p.render.anchors);
		a.transform.position += new Vector3(5f, 0f, 0f);   // it walks while the anchor flies
		Assert.True(RunUntil(() => p.render.isStop, 0.5f));
		// The anchor follows the titan's move while in flight: it lands at (205, 5, 460), 5 to the
		// right of the aim.
		Near(new Vector3(205f, 5f, 460f), anchor.transform.position);
		Assert.True(p.render.isAnchoredToKyojin);
		Assert.Same(a.gameObject, p.render.AnchoredKyojin);
		Assert.False(p.render.isAnchoredToNeck);
		Host.Run(0.2f, dt);
		Near(new Vector3(5f, 0f, 60f).normalized, p.transform.forward, 0.01f);   // anchorAchieved turned it
		Assert.Equal(Vector3.zero, p.velocity);   // no drag, no pull

		// With the anchor held and no drag, velocity stays zero; a 300-pixel drag then pulls at
		// between 10 and 20 along z.
		Drag(300f);
		Host.Run(0.5f, dt);
		Assert.Equal(300f, GuiManager.getDistance());
		Assert.InRange(p.velocity.z, 10f, 20f);
		Assert.True(p.spark.activeSelf);   // pulled along the ground at over 7
		a.transform.position += new Vector3(0f, 0f, 5f);
		Host.Frame(dt);
		Near(new Vector3(205f, 5f, 465f), anchor.transform.position);
		Release();
		Assert.Empty(p.render.anchors);
		// Unity's == treats a destroyed object as null, while Assert.Null compares references, so
		// this check uses ==.
		Assert.True(anchor == null);
		Assert.Null(GameObject.Find("raserDist"));
		Assert.Null(p.render.nowAnchor);
		Assert.False(p.render.isStop || p.render.isAnchoredToKyojin);
		// After release the player coasts for up to 3 s; one frame after dropping below 5 the
		// sparks stop.
		Assert.True(RunUntil(() => p.velocity.magnitude < 5f, 3f, dt));
		Host.Frame(dt);
		Assert.False(p.spark.activeSelf || MainChara.isSparkinable);   // stopped
		// The touch path works like the mouse: a touch adds an anchor, and an empty touch list
		// removes it.
		Host.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(a.findNeck().transform.position) });   // Began
		Host.Frame(dt);
		Assert.Single(p.render.anchors);
		Host.SetTouches();   // the finger lifted
		Host.Frame(dt);
		Assert.Empty(p.render.anchors);
	}

	[Fact]
	public void SwingAwayFromLockedNeckMakesCounterRushKillsAtNeckLastKillClears()
	{
		Play(1);
		MainChara p = P;
		Kyojin a = K("kyojin_a"), b = K("kyojin_b");
		Material normal = Resources.Load<Material>("kyojin_normal");
		Renderer skin = a.transform.FindChild("Patrick_obj").renderer;
		KickOffWall(8f);   // the wall hid the titans: no lock until now
		// Kicking off the wall lifts the player above y 8, which makes it counterable and locks
		// the nearer titan.
		Assert.True(RunUntil(() => p.isCounterable && p.transform.position.y > 8f, 1f));
		Assert.Same(a.gameObject, p.lockedKyojin);   // the nearer of two in sight
		// Only the locked titan's skin switches to kyojin_chance; titan b keeps the normal
		// material.
		Assert.Equal("kyojin_chance", skin.material.name);
		Assert.Same(normal, b.transform.FindChild("Patrick_obj").renderer.material);

		Press(a.findNeck().transform.position);
		Drag(400f);
		// Pulling toward the locked neck starts a counter rush, which drops every anchor and kills
		// the titan within a second.
		Assert.True(RunUntil(() => p.counterAttackingTime > 0f, 0.5f));
		Assert.Empty(p.render.anchors);
		Assert.True(RunUntil(() => a.isKilled, 1f));   // its NeckPoint touched
		// A kill restores the normal skin, sets Death and adds one to the normal kill count.
		Assert.Same(normal, skin.material);
		Assert.True(a.anim.GetBool("Death"));
		Assert.Equal(1, Kyojin.kill_num_of_normal);
		Release();
		// The lock moves to the next living titan, and after one frame the count shows 1/2.
		Assert.True(RunUntil(() => p.lockedKyojin == b.gameObject, 1f));
		Host.Frame(dt);
		Assert.Equal("1/2", G.num.text);

		b.killed();
		Host.Run(2f, dt);
		// The clear comes between 2 s and 2.2 s after the last death.
		Assert.False(GameManager.isGameClear);
		Host.Run(0.2f, dt);
		Assert.True(GameManager.isGameClear);
		Assert.Equal(0, p.enemyAliveNum);
	}

	[Fact]
	public void TitansSetAnimatorEachFrameHideDuringIntroAndLegKillsPlayer()
	{
		Load(9);
		Host.Run(1f, dt);   // the intro draws no titan (renderDist 0)
		Renderer skin = K("kyojin_a").transform.FindChild("Patrick_obj").renderer;
		Assert.False(skin.enabled);
		Assert.True(RunUntil(() => G.back.activeSelf, 6f));
		Host.Frame(dt);
		Assert.True(skin.enabled);
		MainChara p = P;
		Animator a = K("kyojin_a").anim, c = K("kyojin_c").anim;   // kyojin_c: the odd kind, at (216, 0, 600)
		// The player is 60 from titan a on the ground plane and in its sight, and no time out of
		// sight has built up.
		Assert.Equal(60f, a.GetFloat("XZDistance"), 3);
		Assert.True(a.GetBool("isInSight"));
		Assert.Equal(0f, a.GetFloat("outOfTime"));
		Assert.Equal(0f, c.GetFloat("Velocity"));
		// kyojin_c is 16 across and 200 ahead of the player, so Theta is atan(16/200) in degrees,
		// about 4.6, checked to one decimal.
		Assert.Equal(Mathf.Atan(16f / 200f) * Mathf.Rad2Deg, c.GetFloat("Theta"), 1);
		Assert.Equal(Kyojin.ODD_NOT_ATTACK, c.GetInteger("AttackType"));
		Assert.False(c.GetBool("willAttack"));

		K("kyojin_a").transform.rotation = Quaternion.identity;   // it turns its back on the player
		Host.Run(1f, dt);
		Assert.False(a.GetBool("isInSight"));
		// outOfTime counts seconds out of sight: about 1 after one second.
		Assert.Equal(1f, a.GetFloat("outOfTime"), 1);
		K("kyojin_c").transform.position = p.transform.position + new Vector3(3f, 0f, 6f);   // it walks up
		Host.Frame(dt);
		// An odd titan within (3, 0, 6) of the player chooses ODD_BUNBUN and sets willAttack.
		Assert.Equal(Kyojin.ODD_BUNBUN, c.GetInteger("AttackType"));
		Assert.True(c.GetBool("willAttack"));
		Press(K("kyojin_b").findNeck().transform.position);
		Drag(400f);
		Assert.True(RunUntil(() => p.transform.position.y > 2f, 2f));
		// While the player is pulled upward, each titan's playerY follows the player's height.
		Assert.Equal(p.transform.position.y, a.GetFloat("playerY"));
		Assert.InRange(c.GetFloat("Velocity"), 10f, 100f);
		Release();
		Assert.True(RunUntil(() => p.transform.position.y < 0.1f, 3f));
		K("kyojin_c").killed();
		// An odd titan's kill is counted apart from the normal ones.
		Assert.Equal(1, Kyojin.kill_num_of_odd);
		Assert.Equal(0, Kyojin.kill_num_of_normal);

		Kyojin b = K("kyojin_b");
		b.transform.position = p.transform.position + new Vector3(0f, 0f, 1f);
		b.anim.SetBool("DownAttack", true);   // its kick
		Host.Run(0.1f, dt);
		// Titan b, one unit ahead with DownAttack set, kills the player within 0.1 s.
		Assert.True(GameManager.isGameOver);
		Assert.True(p.anim.IsTriggerSet("Death"));
	}

	[Fact]
	public void Mission6TitansWalkWestUntilOneInTheGoalEndsTheGame()
	{
		Play(6);
		Kyojin a = K("kyojin_a");
		Vector3 at = a.transform.position;
		Host.Run(1f, dt);
		Near(Vector3.left, a.transform.forward, 0.001f);
		Assert.True(a.anim.GetBool("Walk"));
		// In one second the titan moves about 5.2 units: the square root of 3, times 3.
		Near(at + Vector3.left * Mathf.Sqrt(3f) * 3f, a.transform.position, 0.2f);   // |scale| * 3 a second
		Assert.False(GameManager.isGameOverWithGoal);
		Assert.True(RunUntil(() => GameManager.isGameOverWithGoal, 40f, 0.1f));
		// Frames of 0.1 s over up to 40 s are enough for the walk to reach the goal.
		Assert.InRange(K("kyojin_c").transform.position.x, 27f, 36f);   // from 184: its body meets the goal box (x 6.5 to 33.5), or its root the area (to 27.97)
		Assert.True(GameManager.isGameOver);
	}

	[Fact]
	public void WaterFloorLowersGroundAndHidesBladesBalClimbsOutInTwoSeconds()
	{
		Play(1);
		MainChara p = P;
		GameObject.Find("Terrain").transform.position = new Vector3(750f, -5f, -1095f);   // the bank ends at z 405
		Box("water", new Vector3(750f, -5.5f, 1905f), new Vector3(3000f, 10f, 3000f));   // its surface at -0.5
		// Being a trigger, "bal" does not block the player. Its top is at y 0 and its face at z
		// 418.5.
		Box("bal", new Vector3(200f, -1f, 418f), new Vector3(40f, 2f, 1f), true);
		Vector3 to = new Vector3(205f, 0f, 404f);
		Tap(to);
		// The double tap dashes toward z 404, past the bank's edge at 405.
		Tap(to);   // a dash off the bank
		Assert.True(RunUntil(() => p.groundLevel < 0f, 1f));
		// Over water the ground level first drops to -1.2 while the player is still above it, and
		// only then does the status become IN.
		Assert.Equal(-1.2f, p.groundLevel);   // Mikasa's water level
		Assert.Equal(MainChara.WATER_STATUS_AVOBE, p.waterStatus);
		Assert.True(RunUntil(() => p.waterStatus == MainChara.WATER_STATUS_IN, 1f));
		Assert.Equal(-1.2f, p.transform.position.y);
		Assert.True(p.anim.IsTriggerSet("water_in"));
		Assert.NotNull(GameObject.Find("Splash"));
		// Entering the water sets the water_in trigger, creates Splash and removes every object
		// named Blade.
		Assert.Null(GameObject.Find("Blade"));   // both hidden

		Tap(new Vector3(200f, -0.5f, 440f));   // swims toward it
		Assert.True(RunUntil(() => p.waterStatus == MainChara.WATER_STATUS_OUT, 5f));   // at "bal"
		float t0 = Time.time;
		Assert.True(p.anim.IsTriggerSet("water_out"));
		Near(Vector3.forward, p.transform.forward, 0.001f);
		// On reaching "bal" the player faces +z and climbs out, and the blades come back about 2 s
		// later.
		Assert.True(RunUntil(() => GameObject.Find("Blade") != null, 2.2f));
		Assert.InRange(Time.time - t0, 1.95f, 2.05f);
		Assert.InRange(p.transform.position.y, 0.7f, 0.82f);   // the floor rose to 1.22 - 0.4
	}

	[Fact]
	public void SpawnsStartAndRepeatPerMissionAndNoneWithoutMaker()
	{
		// Each row gives a mission, the time of its first spawn and the interval between spawns.
		foreach (int[] m in new[] { new[] { 4, 120, 60 }, new[] { 5, 100, 60 }, new[] { 8, 90, 30 } })
		{
			Play(m[0]);
			int n = Count;
			Assert.True(RunUntil(() => Count > n, m[1], 0.25f));
			// Quarter-second frames let the spawn time land up to 0.5 s after the expected second.
			Assert.InRange(Time.time, m[1], m[1] + 0.5f);
			Assert.True(RunUntil(() => Count > n + 1, m[2] + 1, 0.25f));
			Assert.InRange(Time.time, m[1] + m[2], m[1] + m[2] + 0.5f);
			Assert.Equal("kyojin(Clone)", Nth(n).name);
			// Spawned titans are kyojin(Clone) and appear at (230, 0, 460).
			Near(new Vector3(230f, 0f, 460f), Nth(n).transform.position);
		}
		Play(1);   // missions 1, 2, 3, 7, 9 hold no maker
		Assert.Null(GameObject.Find("KyojinMaker"));
		Host.Run(80f, 0.5f);
		Assert.Equal(2, Count);
	}

	[Fact]
	public void Mission8TopsUpToFiveAlive()
	{
		Play(8);
		Assert.Equal(5, Count);   // 3 placed, 2 made at once
		K("kyojin_a").killed();
		Host.Run(0.1f, dt);
		// Killing one of the five adds a sixth entry while five remain alive, since killed titans
		// stay in the list.
		Assert.Equal(6, Count);
		Assert.Equal(5, P.enemyAliveNum);
	}

	[Fact]
	public void Mission6SendsWavesOfThreeThenFiveAndClearsAfterTheLast()
	{
		Play(6);
		Assert.Equal(3, Count);
		int[] waves = { 3, 5, 0 };
		string[] lines = { "The next wave is coming. Three titans.", "The last wave is coming. Five titans." };
		for (int w = 0; w < 3; w++)
		{
			int n = Count;
			// Each pass kills every titan, and 0.2 s later the next wave has spawned: 3, then 5,
			// then none.
			foreach (GameObject k in Kyojin.kyojins) k.GetComponent<Kyojin>().killed();
			Host.Run(0.2f, dt);
			Assert.Equal(n + waves[w], Count);
			if (w == 2) break;
			Assert.False(GameManager.isGameClear);
			// Each wave's first new titan has isIw set, and a subtitle announces the wave.
			Assert.True(Nth(n).isIw);
			Assert.True(RunUntil(() => G.sub.text == lines[w], 3f));
		}
		Assert.True(GameManager.isGameClear);
		// After the last wave the mission clears and the KyojinMaker component is gone.
		Assert.Null(GameObject.Find("KyojinMaker").GetComponent<KyojinMaker>());
	}

	[Fact]
	public void Mission10SpawnsAtOnceFasterWithSlot5OddUpTo20AliveAndNoClearByKills()
	{
		// A fixed seed makes the random spawn slots repeat from run to run.
		UnityEngine.Random.seed = 10;
		Play(10);
		Assert.Equal(2, Count);
		foreach (GameObject k in Kyojin.kyojins) k.GetComponent<Kyojin>().killed();
		Host.Run(2.5f, dt);
		Assert.False(GameManager.isGameClear);
		Assert.True(RunUntil(() => Count == 3, 15f, 0.1f));
		// At nowTime 0 the interval is 1 / (0.0001 * 500) = 20 s.
		Assert.InRange(Time.time, 19.9f, 20.2f);   // 1 / (0.0001 * (nowTime + 500)) after the first, at load
		Host.Run(380f - Time.time, 0.5f);
		// The list holds the 2 killed titans plus 20 alive, so the count of living titans tops out
		// at 20.
		Assert.Equal(22, Count);   // 20 alive
		Vector3 slot5 = new Vector3(1413f, 1.226f, 1023f);
		int odd = 0;
		for (int i = 1; i < Count; i++)
		{
			// Every entry made at slot 5's exact position is odd, and every other entry is not.
			Assert.Equal(Nth(i).transform.position == slot5, Nth(i).isOdd);
			if (Nth(i).isOdd) odd++;
		}
		Assert.True(odd > 0);
	}

	[Fact]
	public void RadarPointsAtNearestLivingTitanWithin1000AndShowsMetres()
	{
		Play(1);
		Transform radar = GameObject.Find("Radar1").transform;
		TextMesh text = GameObject.Find("Radar1text").GetComponent<TextMesh>();
		Assert.True(radar.renderer.enabled);
		// The text shows the distance divided by 1.5 and truncated: 60 / 1.5 gives 40.
		Assert.Equal("40m", text.text);   // kyojin_a 60 ahead
		Near(Vector3.back, radar.forward, 0.001f);   // the model turned 180
		K("kyojin_a").killed();
		Host.Frame(dt);
		Vector3 to = K("kyojin_b").transform.position - P.transform.position;
		Assert.Equal((int)(to.magnitude / 1.5f) + "m", text.text);
		// Once a is dead, the radar points to titan b, the nearest living one.
		Near(-to.normalized, radar.forward, 0.001f);
		Assert.True(GameObject.Find("Radar1(Clone)").renderer.enabled);
		Assert.Null(P.lockedKyojin);   // kyojin_b is 130 away: past the lock's 120
		K("kyojin_b").transform.position += new Vector3(0f, 0f, 900f);   // beyond 1000
		Host.Frame(dt);
		// With b beyond 1000 the radar, its text and its copy are all hidden.
		Assert.False(radar.renderer.enabled || text.renderer.enabled || GameObject.Find("Radar1(Clone)").renderer.enabled);
	}

	[Fact]
	public void RingBulgesTowardLivingTitansHiddenInAirOrLocked()
	{
		Play(1);
		MainChara p = P;
		LineRenderer ring = GameObject.Find("Threadring").GetComponent<LineRenderer>();
		Assert.NotNull(p.lockedKyojin);
		Assert.False(ring.enabled);
		GameObject wall = Box("Cube", new Vector3(200f, 15f, 421f), new Vector3(30f, 30f, 2f));   // hides both necks
		Host.Run(0.1f, dt);
		Assert.Null(p.lockedKyojin);
		Assert.True(ring.enabled);
		// The ring's point 0 lies toward +z, point 6 toward +x and point 12 toward -z, 2 from the
		// player. Each point rises from 0.2 by 1 for each titan in its direction: 2.2 with both
		// titans ahead.
		Assert.Equal(2.2f, ring.Positions[0].y, 1);   // toward both (+z): 1 each
		Assert.Equal(0.2f, ring.Positions[6].y, 1);   // +x: none
		Assert.Equal(0.2f, ring.Positions[12].y, 1);
		Near(p.transform.position + new Vector3(0f, 0f, -2f), new Vector3(ring.Positions[12].x, 0f, ring.Positions[12].z));
		K("kyojin_a").killed();
		Host.Frame(dt);
		// A dead titan no longer raises the ring.
		Assert.Equal(1.2f, ring.Positions[0].y, 1);

		Press(new Vector3(200f, 5f, 420f));
		Drag(700f);
		Assert.True(RunUntil(() => p.transform.position.y > 0.5f, 2f));
		Host.Frame(dt);
		Assert.Null(p.lockedKyojin);
		// Once the player is in the air the ring is hidden again.
		Assert.False(ring.enabled);
	}

	[Fact]
	public void BuildingHidesBeyond700AndShowsWithin()
	{
		Play(1);
		Assert.True(GameObject.Find("stage_normal(Clone)").transform.FindChild("Cube").renderer.enabled);
		GameObject far = new GameObject("Cube");
		far.AddComponent<Renderer>();
		far.AddComponent<building>();
		// Placed 710 from the player, this building and its child both stay hidden.
		far.transform.position = new Vector3(200f, 10f, 1110f);   // 710 away
		GameObject part = new GameObject("part");
		part.AddComponent<Renderer>();
		part.transform.parent = far.transform;
		Host.Frame(dt);
		Host.Frame(dt);
		Assert.False(far.renderer.enabled || part.renderer.enabled);
		Vector3 to = P.transform.position + new Vector3(3f, 0f, 10f);
		Tap(to);
		Tap(to);   // a dash 16 ahead
		// A dash 16 ahead brings the building within 700, and it and its child are shown again.
		Assert.True(RunUntil(() => far.renderer.enabled, 1f));
		Assert.True(part.renderer.enabled);
		Assert.InRange(Vector3.Distance(far.transform.position, P.transform.position), 690f, 700f);
	}

	[Fact]
	public void CameraFollowsShakesOnKillAndStandsAtKickPoint()
	{
		Play(1);
		MainChara p = P;
		Transform cam = Camera.main.transform;
		Vector3 rest = new Vector3(200f, 6f, 388f);
		// At rest the camera is 12 behind the player and 6 above it.
		Near(rest, cam.position, 0.01f);
		K("kyojin_a").killed();
		Host.Frame(dt);
		// A kill shakes the camera by up to 0.9, and it settles within 0.3 s.
		Assert.InRange(Vector3.Distance(rest, cam.position), 0.01f, 0.9f);   // createNoise(0.5)
		Host.Run(0.3f, dt);
		Near(rest, cam.position, 0.01f);

		Tap(p.transform.position + new Vector3(6f, 0f, 8f));   // turns toward it
		Host.Run(1.5f, dt);
		Near(p.transform.position - p.transform.forward * 12f + Vector3.up * 6f, cam.position);
		// The camera follows 12 behind along the player's facing, looking at a point 1 above the
		// player.
		Near((p.transform.position + Vector3.up - cam.position).normalized, cam.forward, 0.001f);

		Host.Run(1f, dt);   // the shake 2.1 s after the death dies away
		Vector3 kick = KickOffWall(8f) + new Vector3(0f, 14f, -14f);
		Host.Run(0.8f, dt);
		// After a wall kick the camera stands near the kick point plus (0, 14, -14). A second
		// later it has moved more than 3 away from there.
		Near(kick, cam.position, 0.3f);
		Host.Run(1f, dt);
		Assert.True(Vector3.Distance(kick, cam.position) > 3f);
	}
}
