/*
 * Drives the menu scene through its own scripts by building it with MenuScene and stepping time
 * with Host. Each test then asserts on objects found by name, on PlayerPrefs and on the loaded
 * level name. Every test starts with Host.Reset. Prefs that the scene should start from are set
 * before Scene is called, so its Start methods see them. The helpers below look objects up with
 * GameObject.Find, so a missing or renamed object ends in a NullReferenceException rather than a
 * failed assertion. A few tests skip the full scene and create single scripts with Obj.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The menu scene, run through the scene's own scripts.
public class MenuTests
{
	/// <summary>
	/// Creates one named object with the given components through MissionScene.Make, passing null
	/// as its second argument, for tests that need one script on its own.
	/// </summary>
	static GameObject Obj(string name, params Type[] types) { return MissionScene.Make(name, null, types); }

	/// <summary>
	/// GameObject.Find returns null for an absent name, and calling GetComponent on that null
	/// throws before any assertion runs.
	/// </summary>
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Slide-in menus are checked by this value alone: 0 where a menu rests, and offsets such as
	/// -0.3 or 0.3 once character select or the play view has moved it.
	/// </summary>
	static float X(string name) { return Get<UIAnchor>(name).relativeOffset.x; }
	/// <summary>
	/// The range is inclusive. With the default 0.01, an expected 0.3 passes for any value from
	/// 0.29 to 0.31.
	/// </summary>
	static void Near(float expected, float actual, float tol = 0.01f) { Assert.InRange(actual, expected - tol, expected + tol); }
	/// <summary>
	/// Only log lines that begin with "Exception" or "Error" fail the test; warnings and other
	/// output pass.
	/// </summary>
	static void NoErrors() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error")); }

	static string Tex<T>(string name) where T : Component
	{
		// Reads the private instance field "tex" by reflection. If that field is renamed or made
		// static, GetField returns null and the GetValue call throws.
		object tex = typeof(T).GetField("tex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<T>(name));
		return ((Texture)tex).name;
	}

	// The menu scene; one frame runs every Start.
	static void Scene()
	{
		MenuScene.Build();
		// One frame after Build is enough to run every Start, which the menu tests rely on before
		// they read any state.
		Host.Frame();
	}

	[Fact]
	public void CharacterSelectBrowsesLocksSavesAndGoesBack()
	{
		Host.Reset();
		// With character_2 at 100, index 2 (elen) can be saved later on. The locked entry reached
		// by the first onRight saves nothing.
		PlayerPrefs.SetInt("character_2", 100);
		Scene();
		// After two seconds the intro has played: the shown character is tagged mikasa and its
		// keirei trigger is set.
		Host.Run(2);
		GameObject cs = GameObject.Find("CharactorSelect"), cam = GameObject.Find("Main Camera");
		Assert.Equal("mikasa", GameObject.Find("Character").tag);
		Assert.True(Get<Animator>("Character").IsTriggerSet("keirei"));
		Assert.NotNull(Get<Chara>("Character"));
		Near(0, X("left_twitter"));

		cs.SendMessage("goSelect");
		Assert.True(Get<Animator>("Character").IsTriggerSet("idle"));
		Assert.Equal(4.58f, Get<Light>("Chara_Spot").intensity);
		// The name label must be absent at 0.9 s and present by 1.1 s, which pins its appearance
		// inside that window.
		Host.Run(0.9f);
		Assert.Null(GameObject.Find("name"));
		Host.Run(0.2f);
		Assert.Equal("腕の立つ訓練兵", Get<UILabel>("name").text);
		// On the first character there is no left arrow, but the right arrow and the select button
		// exist.
		Assert.Null(GameObject.Find("left"));
		Assert.NotNull(GameObject.Find("right"));
		Assert.NotNull(GameObject.Find("select"));
		Host.Run(1);
		// A further second lets the menus finish sliding: the four left items end at -0.3, the
		// right menu at 0.3, and the camera at (2, 1, -5).
		foreach (string n in new[] { "left_remove", "left_mikasa", "left_twitter", "left_quality" }) Near(-0.3f, X(n));
		Near(0.3f, X("RightMenuHiding"));
		Assert.True(Vector3.Distance(new Vector3(2, 1, -5), cam.transform.position) < 0.01f);

		cs.SendMessage("onRight");
		// The frame after onRight applies the swap. The locked entry shows a placeholder name, an
		// explanation text and the kyojin_chance body material, and it has no select button and
		// its light off.
		Host.Frame();
		Assert.Equal("？？？", Get<UILabel>("name").text);
		Assert.Contains("Twitter", Get<UILabel>("explain").text);
		Assert.Same(Resources.Load<Material>("kyojin_chance"), GameObject.Find("Character").transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().material);
		Assert.Null(GameObject.Find("select"));
		Assert.Equal(0f, Get<Light>("Chara_Light").intensity);
		cs.SendMessage("onSelect");
		// Selecting the locked entry writes no SelectedCharacter key.
		Assert.False(PlayerPrefs.HasKey("SelectedCharacter"));
		cs.SendMessage("onRight");
		Host.Frame();
		cs.SendMessage("onRight");
		Host.Frame();
		// The order is mikasa, the locked entry, elen, then levi. Two more steps land on levi, the
		// last one, so the right arrow is removed.
		Assert.Equal("levi", GameObject.Find("Character").tag);
		Assert.Null(GameObject.Find("right"));
		cs.SendMessage("onLeft");
		Host.Frame();
		Assert.Equal("elen", GameObject.Find("Character").tag);
		Assert.Equal("志高き少年", Get<UILabel>("name").text);

		cs.SendMessage("onSelect");
		// The saved value is the list index: elen is 2.
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedCharacter"));
		Host.Run(2.1f);
		Assert.Null(GameObject.Find("name"));
		Assert.Equal(0f, Get<Light>("Chara_Spot").intensity);
		// About 2.1 s after select everything is undone: the name label is gone, the spot is off,
		// all five menus are back at 0, and the camera is at (0, 0, -10).
		foreach (string n in new[] { "left_remove", "left_mikasa", "left_twitter", "left_quality", "RightMenuHiding" }) Near(0, X(n));
		Assert.True(Vector3.Distance(new Vector3(0, 0, -10), cam.transform.position) < 0.01f);
		NoErrors();
	}

	[Fact]
	public void QualityIsCheckedFromPrefsAndSavedByOk()
	{
		Host.Reset();
		Scene();
		// With no stored value, startup writes Quality 0 and checks check_high. The loop below
		// shows that 1 maps to check_mid and 2 to check_low.
		Assert.True(PlayerPrefs.HasKey("Quality"));
		Assert.Equal(0, PlayerPrefs.GetInt("Quality"));
		Assert.True(Get<UIToggle>("check_high").value);
		Host.Run(2);
		GameObject q = GameObject.Find("quality");
		q.SendMessage("onQuality");
		Assert.True(Get<AudioSource>("SEManager").isPlaying);
		Host.Run(1.3f);
		// Opening the panel plays a sound. 1.3 s later the panel sits at 0.1 while left_quality
		// has moved out to -0.3.
		Near(0.1f, X("quality_setting"));
		Near(-0.3f, X("left_quality"));
		GameObject.Find("check_low").SendMessage("OnClick");
		// OK saves the toggle that is checked, not the one loaded: choosing low stores 2.
		q.SendMessage("okButton");
		Assert.Equal(2, PlayerPrefs.GetInt("Quality"));
		Host.Run(2);
		// Two seconds after OK the panel has slid back to -0.2 and left_quality has returned to 0.
		Near(-0.2f, X("quality_setting"));
		Near(0, X("left_quality"));
		NoErrors();

		foreach (int stored in new[] { 1, 2 })
		{
			// Each stored value needs a fresh reset and scene so that startup reads it.
			Host.Reset();
			PlayerPrefs.SetInt("Quality", stored);
			Scene();
			Assert.False(Get<UIToggle>("check_high").value);
			Assert.True(Get<UIToggle>(stored == 1 ? "check_mid" : "check_low").value);
		}
	}

	[Fact]
	public void PlayShowsTilesAndAnUnlockedTapStartsTheMission()
	{
		Host.Reset();
		// Tile 1 shows its picture with no pref, and mission_2 at 100 opens tile 3, so the other
		// eight tiles are locked. isMinimal at 100 makes the final load go to main_minimal,
		// whereas the mission-4 test without it loads main.
		PlayerPrefs.SetInt("mission_2", 100);
		PlayerPrefs.SetInt("isMinimal", 100);
		Scene();
		Assert.Null(GameObject.Find("missionView"));
		GameObject.Find("play").SendMessage("onClick");
		Assert.True(Get<AudioSource>("SEManager").isPlaying);
		Assert.Equal(0f, Get<UIScrollBar>("slideBar").value);
		Assert.Equal(0f, Get<UISprite>("missionView").alpha);
		for (int i = 1; i <= 10; i++)
			Assert.Equal((i == 1 || i == 3 ? "pic_mission_" + i : "mission_locked") + "(Clone)", Get<GUITexture>("mission_" + i).texture.name);

		Host.Run(0.15f);
		// The tiles start in a stagger. At 0.15 s tile 1 is partway from 1.5 toward 0.5, while
		// tile 3 has not moved and is still transparent.
		Assert.InRange(GameObject.Find("mission_1").transform.position.x, 0.51f, 1.49f);
		Assert.Equal(1.5f, GameObject.Find("mission_3").transform.position.x, 3);
		Assert.Equal(0f, Get<GUITexture>("mission_3").color.a);
		Host.Run(2.05f);
		for (int i = 1; i <= 10; i++)
		{
			// By about 2.2 s every tile rests at x 0.5 and is fully opaque.
			Assert.Equal(0.5f, GameObject.Find("mission_" + i).transform.position.x, 3);
			Assert.Equal(1f, Get<GUITexture>("mission_" + i).color.a, 3);
		}
		Near(1, Get<UISprite>("missionView").alpha, 0.05f);
		Near(0.3f, X("RightMenuHiding"));

		// The sound is stopped so that isPlaying afterwards shows whether the tap played one. A
		// locked tile plays nothing, moves nothing and starts no fade.
		Get<AudioSource>("SEManager").Stop();
		GameObject.Find("mission_5").SendMessage("OnMouseDown");
		Host.Run(1.2f);
		Assert.False(Get<AudioSource>("SEManager").isPlaying);
		Assert.Equal(0.5f, GameObject.Find("mission_1").transform.position.x, 3);
		Assert.Equal(0f, Get<menu>("Menu").currentColor.a);

		GameObject.Find("mission_3").SendMessage("OnMouseDown");
		Assert.True(Get<AudioSource>("SEManager").isPlaying);
		Host.Run(0.5f);
		Near(0.5f, Get<menu>("Menu").currentColor.a, 0.05f);
		Near(0.5f, Get<AudioSource>("Main Camera").volume, 0.05f);
		// An open tile plays a sound and, within 0.5 s, fades the screen and the camera's volume
		// to about half. The other tiles slide away while the tapped one stays at 0.5.
		Assert.True(GameObject.Find("mission_1").transform.position.x > 0.6f);
		Assert.Equal(0.5f, GameObject.Find("mission_3").transform.position.x, 3);
		// No level has loaded halfway through the fade; by 1.05 s main_minimal is loaded with
		// MissionCode 3.
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.55f);
		Assert.Equal("main_minimal", Application.loadedLevelName);
		Assert.Equal(3, GameManager.MissionCode);
		NoErrors();
	}

	[Fact]
	public void FirstTapOnMissionFourAsksForAReview()
	{
		Host.Reset();
		// mission_3 at 100 opens tile 4, the tile that shows the prompt on its first tap.
		PlayerPrefs.SetInt("mission_3", 100);
		Scene();
		Assert.Null(GameObject.Find("reviewWindow"));
		Assert.Null(GameObject.Find("reviewBack"));
		GameObject.Find("play").SendMessage("onClick");
		Host.Run(2.2f);
		GameObject m4 = GameObject.Find("mission_4");
		m4.SendMessage("OnMouseDown");
		// The first tap stores 100 under isReviewRead and opens the backdrop instead of starting
		// the mission, so 1.2 s later no level has loaded.
		Assert.Equal(100, PlayerPrefs.GetInt("isReviewRead"));
		Assert.NotNull(GameObject.Find("reviewBack"));
		Host.Frame();
		// The frame before this lets the window's buttons start. Tapping the button opens one
		// store URL and closes both the window and the backdrop.
		GameObject.Find("review").SendMessage("OnMouseDown");
		Assert.Contains("play.google.com", Host.OpenedUrls[0]);
		Assert.Null(GameObject.Find("reviewWindow"));
		Assert.Null(GameObject.Find("reviewBack"));
		Host.Run(1.2f);
		Assert.Equal("", Application.loadedLevelName);

		// With the key now stored, the same tile skips the prompt and loads main for mission 4.
		m4.SendMessage("OnMouseDown");
		Host.Run(1.05f);
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Equal(4, GameManager.MissionCode);
		NoErrors();
	}

	[Fact]
	public void TipsCycleAndLoadTheDestinationAndTitlesShowTheirCard()
	{
		Host.Reset();
		IMobileSdkAdsUnityPlugin.Reset();
		imobManager.isBannerAdShowing = true;
		tipsView.showTipsAndGo(true, "ranking", 2f);
		// Calling showTipsAndGo clears the banner flag at once, before any frame runs.
		Assert.False(imobManager.isBannerAdShowing);
		Host.Frame();
		Assert.Empty(IMobileSdkAdsUnityPlugin.shownSpots);
		// Tip textures are named "tips_" plus a number, and Substring(5) drops that five-character
		// prefix, so "tips_4" gives 4.
		int first = int.Parse(Tex<tipsView>("tipsView").Substring(5));
		Host.Run(1.1f);
		tipsView.showTips(true);
		Host.Frame();
		// A further showTips moves on by one, wrapping at 6, so a first tip of 5 is followed by
		// "tips_0". This second call is the one that shows exactly one ad spot.
		Assert.Equal("tips_" + (first + 1) % 6, Tex<tipsView>("tipsView"));
		Assert.Single(IMobileSdkAdsUnityPlugin.shownSpots);
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.9f);
		// The destination loads only after the 2 s given: it has not loaded at about 1.1 s and has
		// loaded after 0.9 s more.
		Assert.Equal("ranking", Application.loadedLevelName);

		titleView.showTips(3);
		tipsView.showTips(false);
		Host.Frame();
		// titleView picks its card from the number given: 3 shows "title_3".
		Assert.Equal("title_3", Tex<titleView>("titleView"));
		titleView.closeTips();
		tipsView.closeTips();
		// After closeTips, one frame is enough for both objects to be gone.
		Host.Frame();
		Assert.Null(GameObject.Find("titleView"));
		Assert.Null(GameObject.Find("tipsView"));
		NoErrors();
	}

	[Fact]
	public void OpeningFadesToWhiteOnceAfterFiveSeconds()
	{
		Host.Reset();
		GameObject cam = Obj("Main Camera", typeof(Camera), typeof(CameraFade));
		// The tag makes this camera the one Camera.main returns.
		cam.tag = "MainCamera";
		Obj("opening", typeof(OpeningManager));
		CameraFade fade = cam.GetComponent<CameraFade>();
		Host.Run(4.9f);
		Assert.Equal(0f, fade.currentColor.a);
		Host.Run(0.6f);
		// The fade holds at 0 through 4.9 s, is near half at 5.5 s, and is full white by 6.5 s,
		// which places its start at 5 s and its length at about one second.
		Near(0.5f, fade.currentColor.a, 0.05f);
		Host.Run(1);
		Color c = fade.currentColor;
		Assert.True(c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1);
		NoErrors();
	}

	[Fact]
	public void SwitchLevelLoadsThePressedScene()
	{
		Host.Reset();
		// The pressed button name is matched against this list, and the frame that follows loads
		// the matching scene.
		new GameObject("switch").AddComponent<SwitchLevel>().scenes = new List<string> { "menu", "main" };
		Host.PressButton("main");
		Host.Frame();
		Assert.Equal("main", Application.loadedLevelName);
	}

	[Fact]
	public void TitleReviewAndMissionKeepTheirAspectAtAShareOfTheWidth()
	{
		Host.Reset();
		Host.SetScreen(1000, 600);
		var shares = new Dictionary<GameObject, float>
		{
			{ Obj("title", typeof(GUITexture), typeof(title)), 1f },
			{ Obj("review", typeof(GUITexture), typeof(review)), 0.5f },
			{ Obj("mission_1", typeof(GUITexture), typeof(mission)), 0.4f },
		};
		// Every inset starts at 800 by 200, an aspect of 4 to 1, on a 1000 by 600 screen.
		foreach (GameObject g in shares.Keys) g.guiTexture.pixelInset = new Rect(0, 0, 800, 200);
		Host.Frame();
		foreach (KeyValuePair<GameObject, float> s in shares)
		{
			// After one frame the width is the object's share of the screen width, and the height
			// keeps 4 to 1. For review, 0.5 of 1000 gives 500 by 125.
			Assert.Equal(1000 * s.Value, s.Key.guiTexture.pixelInset.width, 3);
			Assert.Equal(250 * s.Value, s.Key.guiTexture.pixelInset.height, 3);
		}
		NoErrors();
	}
}
