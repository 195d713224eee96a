using UnityEngine;
using static MissionScene;

/// <summary>
/// Unity's part of the "menu" scene: the objects the scripts look up by name. The camera between its two
/// places, the menu and its buttons, the ten mission tiles under "missionselect", the review window, the
/// character select with its four character models, and the quality checks.
/// </summary>
public static class MenuScene
{
	/// <summary>The loader of level "menu".</summary>
	public static void Build()
	{
		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(CameraBlur));
		cam.tag = "MainCamera";
		CameraBlur blur = cam.GetComponent<CameraBlur>();
		blur.firstPos = new GameObject("pos1").transform;
		blur.firstPos.position = cam.transform.position = new Vector3(0, 0, -10);
		blur.secondPos = new GameObject("pos2").transform;
		blur.secondPos.position = new Vector3(2, 1, -5);
		Make("Menu", null, typeof(menu));
		Make("SEManager", null, typeof(AudioSource));
		Make("RightMenuHiding", null, typeof(UIAnchor), typeof(RightMenuHiding));
		Make("missionView", null, typeof(UISprite));
		Make("specialView", null, typeof(UISprite));
		Make("slideBar", null, typeof(UIScrollBar)).GetComponent<UIScrollBar>().value = 0.7f;
		Make("play", null, typeof(playGameButton));
		// The GUITexture tiles stay active (transparent until init), so they start with the scene.
		GameObject tiles = Make("missionselect", null);
		for (int i = 1; i <= 10; i++)
		{
			GameObject t = Make("mission_" + i, tiles, typeof(GUITexture), typeof(mission));
			t.guiTexture.pixelInset = new Rect(0, 0, 100, 40);
			t.transform.position = new Vector3(0.5f, 1 - 0.08f * i, 0);
		}
		GameObject window = Make("reviewWindow", null, typeof(ReviewWindow));
		window.GetComponent<ReviewWindow>().back = new GameObject("reviewBack");
		Make("review", window, typeof(GUITexture), typeof(review));

		foreach (string n in new[] { "Chara_Light", "Chara_Spot" }) Make(n, null, typeof(Light));
		foreach (string n in new[] { "name", "explain" }) Make(n, null, typeof(UILabel));
		foreach (string n in new[] { "select", "left", "right", "Character" }) Make(n, null);
		foreach (string n in new[] { "left_remove", "left_mikasa", "left_twitter", "left_quality", "quality_setting" }) Make(n, null, typeof(UIAnchor));
		CharactorSelect cs = Make("CharactorSelect", null, typeof(CharactorSelect)).GetComponent<CharactorSelect>();
		cs.mikasa_obj = Model("mikasa");
		cs.christa_obj = Model("christa");
		cs.elen_obj = Model("elen");
		cs.levi_obj = Model("levi");
		cs.disabledMat = Resources.Load<Material>("kyojin_chance");
		foreach (string n in new[] { "check_high", "check_mid", "check_low" }) Make(n, null, typeof(UIToggle)).GetComponent<UIToggle>().group = 1;
		Make("quality", null, typeof(qualityManager)).GetComponent<qualityManager>().charactorSelect = cs.gameObject;
	}

	/// <summary>A character model prefab, tagged with its name, with an animator and a skinned body.</summary>
	static GameObject Model(string name)
	{
		GameObject m = Host.MakePrefab(name);
		m.tag = name;
		m.AddComponent<Animator>();
		GameObject body = new GameObject("Body");
		body.AddComponent<SkinnedMeshRenderer>().material = new Material(Resources.Load<Material>("kyojin_normal"));
		body.transform.parent = m.transform;
		return m;
	}
}
