using System;
using UnityEngine;

/// <summary>
/// Unity's part of the mission scene "main": the objects and prefabs the scripts look up by name, as the
/// scene file and the prefabs would hold them. The player stands at PlayerStart facing +z; each mission's
/// titans stand in a column ahead of it, from TitansAt on, facing the player.
/// </summary>
public static class MissionScene
{
	public static readonly Vector3 PlayerStart = new Vector3(200f, 0f, 400f);
	public static readonly Vector3 TitansAt = new Vector3(200f, 0f, 460f);
	/// <summary>Titans in the prefab kyojin_N (index N-1); the last one of mission 9 is an odd one.</summary>
	public static readonly int[] TitanCounts = { 2, 2, 2, 3, 3, 3, 3, 3, 3, 1 };
	static readonly string[] characters = { "Mikasa", "Christa", "Elen", "Levi" };

	/// <summary>What the menu does before a mission: a character chosen, the game reset, "main" loaded (one frame).</summary>
	public static void Load(int mission, int character = 0)
	{
		PlayerPrefs.SetInt("SelectedCharacter", character);
		PlayerPrefs.SetInt("Quality", 0);
		GameManager.resetTheGame();
		GameManager.MissionCode = mission;
		Host.OnLevel("main", Build);
		Application.LoadLevel("main");
		Host.Frame();
	}

	/// <summary>Presses a HUD button: NGUI sends its message to the GameManager while the button is shown.</summary>
	public static bool Click(string button, string message)
	{
		GameObject b = GameObject.Find(button);
		if (b == null) return false;
		GameObject.Find("GameManager").SendMessage(message);
		return true;
	}

	/// <summary>The loader of level "main".</summary>
	public static void Build()
	{
		// These two take the player from Find("player") in Start; placed first, their Start runs before the
		// GameManager's, which swaps the placeholder for the character and hands them the real one.
		Make("GuiManager", null, typeof(GuiManager));
		Make("Threadring", null, typeof(LineRenderer), typeof(Threadring));

		GameObject gm = Make("GameManager", null);
		GameManager g = gm.AddComponent<GameManager>();
		g.anim_controller = new RuntimeAnimatorController { name = "kyojin" };
		g.anim_controller_odd = new RuntimeAnimatorController { name = "kyojin_odd" };
		g.Splash = Prefab("Splash", typeof(ParticleSystem));
		GameObject[] kys = new GameObject[10];
		for (int m = 0; m < 10; m++)
		{
			kys[m] = Prefab("kyojin_" + (m + 1));
			for (int i = 0; i < TitanCounts[m]; i++)
			{
				GameObject t = Titan(kys[m], "kyojin_" + (char)('a' + i), 2, m == 8 && i == TitanCounts[m] - 1);
				t.transform.localPosition = new Vector3((i % 2 == 0 ? -1 : 1) * 8f * i, 0f, 70f * i);
			}
		}
		g.kyojin_1 = kys[0]; g.kyojin_2 = kys[1]; g.kyojin_3 = kys[2]; g.kyojin_4 = kys[3]; g.kyojin_5 = kys[4];
		g.kyojin_6 = kys[5]; g.kyojin_7 = kys[6]; g.kyojin_8 = kys[7]; g.kyojin_9 = kys[8]; g.kyojin_10 = kys[9];
		GameObject anchor = Prefab("Anchor", typeof(Rigidbody));
		g.Mikasa = Character(characters[0], anchor);
		g.Christa = Character(characters[1], anchor);
		g.Elen = Character(characters[2], anchor);
		g.Levi = Character(characters[3], anchor);
		g.stage_normal = Stage("stage_normal");
		g.stage_broken = Stage("stage_broken");

		// The HUD (NGUI), out of the way of the world's rays.
		GameObject ui = Make("UI Root", null);
		ui.transform.position = new Vector3(0f, -500f, 0f);
		Make("UI_Camera", ui, typeof(Camera));
		Make("o_black", ui, typeof(UISprite), typeof(BoxCollider));
		foreach (string name in new[] { "o_back", "o_skip", "o_continue", "o_backtotitle", "o_complete" }) Make(name, ui);
		foreach (string name in new[] { "o_retry", "o_condition", "o_sub", "o_tutorial", "o_failed", "o_r_num", "o_r_elaps" })
			Make(name, ui, typeof(UILabel));
		Make("o_downBack", ui, typeof(UIAnchor));
		Make("o_upperBack", ui, typeof(UIAnchor));
		Make("o_title", ui, typeof(UISprite));
		Make("Question", ui, typeof(UILabel), typeof(HUDText));
		Make("blood", null, typeof(GUITexture));

		Make("player", null).transform.position = PlayerStart;
		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(CameraWork));
		cam.tag = "MainCamera";
		cam.transform.position = PlayerStart + new Vector3(0f, 6f, -12f);
		cam.transform.LookAt(PlayerStart + Vector3.up);
		Make("AnchorRenderer", null, typeof(LineRenderer), typeof(AnchorRenderer));
		Make("Radar", null, typeof(Radar1));
		Make("Radar1", null, typeof(Renderer));
		Make("Radar1text", null, typeof(Renderer), typeof(TextMesh));

		KyojinMaker maker = Make("KyojinMaker", null).AddComponent<KyojinMaker>();
		maker.transform.position = TitansAt + new Vector3(30f, 0f, 0f);
		maker.kyojinPrehab = Titan(Prefab("kyojin"), null, 7, false);
		maker.kyojinOddPrehab = Titan(Prefab("kyojin_odd"), null, 7, false);

		Make("Empties", null);
		Make("Kyojin_empty", GameObject.Find("Empties")).transform.position = TitansAt;
		Make("STAGE_EMPTY", null);
		// The goal of missions 3 and 5 (GameManager moves it for 6 and 10).
		GameObject goal = Make("goal", null, typeof(BoxCollider), typeof(GoalManager));
		goal.GetComponent<BoxCollider>().isTrigger = true;
		// Turned a quarter about y: its local x runs along world z (the areas of missions 6 and 10 show it).
		goal.transform.rotation = Quaternion.Euler(0, 90, 0);
		goal.transform.position = new Vector3(29.9f, 10f, 788.9f);
		goal.transform.localScale = new Vector3(67.1f, 20f, 26.6f);
		// The ground: a flat box whose top is y = 0.
		GameObject terrain = Make("Terrain", null, typeof(BoxCollider));
		terrain.transform.position = new Vector3(750f, -5f, 750f);
		terrain.transform.localScale = new Vector3(3000f, 10f, 3000f);

		foreach (string name in new[] { "bgm", "opening", "snd_swim", "snd_water", "snd_out", "snd_chakuchi", "snd_step" })
			Make(name, null, typeof(AudioSource));
		Make("flash", null, typeof(ParticleSystem));
		Make("Rain Heavy", null, typeof(ParticleSystem));
	}

	/// <summary>A scene object (under parent when given) with those components.</summary>
	public static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		foreach (Type t in components) o.AddComponent(t);
		return o;
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject o = Host.MakePrefab(name);
		foreach (Type t in components) o.AddComponent(t);
		return o;
	}

	/// <summary>A child part at a local place; a size gives it a BoxCollider (a trigger when asked).</summary>
	static GameObject Part(GameObject parent, string name, Vector3 at, Vector3 size = default(Vector3), bool trigger = false, params Type[] components)
	{
		GameObject o = Make(name, parent, components);
		o.transform.localPosition = at;
		if (size != Vector3.zero)
		{
			BoxCollider b = o.AddComponent<BoxCollider>();
			b.size = size;
			b.isTrigger = trigger;
		}
		return o;
	}

	/// <summary>
	/// A titan: 10 high, body box on the root, the rig chain up to a trigger NeckPoint at 11, arm and leg
	/// attackers, sounds and effects. Made under parent (a titan of a kyojin_N prefab) or as root itself.
	/// </summary>
	static GameObject Titan(GameObject parent, string name, int controllers, bool odd)
	{
		GameObject t = name == null ? parent : Make(name, parent);
		t.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Animator animator = t.AddComponent<Animator>();
		t.AddComponent<Rigidbody>();
		for (int i = 0; i < controllers; i++) t.AddComponent<AIRuntimeController>();
		BoxCollider body = t.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 5f, 0f);
		body.size = new Vector3(4f, 10f, 3f);
		Part(t, "center", new Vector3(0f, 5f, 0f));
		Part(t, "Patrick_obj", Vector3.zero, default(Vector3), false, typeof(SkinnedMeshRenderer));
		GameObject bone = Part(t, "mixamorig:Hips", new Vector3(0f, 4f, 0f));
		foreach (string b in new[] { "mixamorig:Spine", "mixamorig:Spine1", "mixamorig:Spine2", "mixamorig:Neck" })
			bone = Part(bone, b, new Vector3(0f, 1.5f, 0f));
		Part(bone, "NeckPoint", new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), true, typeof(Renderer));
		Part(bone, "AttackedEffect", Vector3.zero, default(Vector3), false, typeof(ParticleSystem));
		Part(t, "arm", new Vector3(3f, 7f, 0f), new Vector3(1f, 5f, 1f), true);
		Part(t, "leg", new Vector3(1.2f, 2f, 0f), new Vector3(1.2f, 4f, 1.2f), true);
		Part(t, "SE_death", Vector3.zero, default(Vector3), false, typeof(AudioSource));
		Part(t, "SE_hit", Vector3.zero, default(Vector3), false, typeof(AudioSource));
		Part(t, "Shockwave", Vector3.zero, default(Vector3), false, typeof(ParticleSystem));
		Kyojin k = t.AddComponent<Kyojin>();
		k.isOdd = odd;
		k.anim = animator;
		return t;
	}

	/// <summary>A character prefab: 2 high, with the named parts MainChara finds.</summary>
	static GameObject Character(string name, GameObject anchor)
	{
		GameObject c = Prefab(name, typeof(Animator), typeof(Rigidbody));
		BoxCollider box = c.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(1f, 2f, 1f);
		foreach (string s in new[] { "spark_sound", "jet", "runjet", "running", "power", "shoot" })
			Part(c, s, Vector3.zero, default(Vector3), false, typeof(AudioSource));
		Part(c, "spark", Vector3.zero, default(Vector3), false, typeof(ParticleSystem));
		Part(c, "Particle", Vector3.zero, default(Vector3), false, typeof(ParticleSystem));
		Part(c, "kirakira", Vector3.zero, default(Vector3), false, typeof(ParticleSystem));
		Part(c, "groundFinder", new Vector3(0f, 1f, 0f));
		Part(c, "anchorRoot", new Vector3(0f, 1.2f, 0f));
		Part(c, "blade", new Vector3(-0.4f, 1f, 0f), default(Vector3), false, typeof(Renderer));
		Part(c, "blade", new Vector3(0.4f, 1f, 0f), default(Vector3), false, typeof(Renderer));
		MainChara m = c.AddComponent<MainChara>();
		m.anchor = anchor;
		m.anim = c.GetComponent<Animator>();
		return c;
	}

	/// <summary>A stage prefab: one building off to the side of the play area.</summary>
	static GameObject Stage(string name)
	{
		GameObject s = Prefab(name);
		GameObject b = Part(s, "Cube", new Vector3(300f, 10f, 420f), default(Vector3), false, typeof(Renderer), typeof(BoxCollider));
		b.transform.localScale = new Vector3(20f, 20f, 20f);
		b.AddComponent<building>();
		return s;
	}
}
