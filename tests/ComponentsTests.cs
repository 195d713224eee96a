/*
 * Each test starts from Host.Reset, builds game objects through Add<T> or new GameObject, then
 * advances the clock with Host.Frame or Host.Run and checks what components, Host.Log, PlayerPrefs
 * and the static plugin fakes hold afterwards. Some state lives outside what Host.Reset clears:
 * the UI culture, static lists such as InvDatabase.list, UIItemSlot.draggedItem and the ad plugin
 * counters. The tests that touch it reset it at the start and restore or clear it at the end.
 * Timed checks count in 0.25 s frames, so the first frame ends at t 0.25.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// Ads, UI fades and bars, state AI, sword attack, terrain texturing, small behaviours, NGUI examples.
public class ComponentsTests
{
	// A titan's script: the animator's state names are its public methods.
	public class StateKyojin : NewKyojinBehavior
	{
		/// <summary>
		/// These counters show how often the AI invoked each state method. The state test expects
		/// one call per frame spent in that state.
		/// </summary>
		public int walks, attacks;
		public void Walk() { walks++; }
		public void Attack() { attacks++; }
	}

	public class DamageTaker : MonoBehaviour
	{
		public object[] got;
		/// <summary>
		/// Receives the damage message by name. The sword test reads the stored array and resets it
		/// to null so that a miss can be told apart.
		/// </summary>
		void ApplyAttributeDamage(object[] args) { got = args; }
	}

	/// <summary>
	/// Creates a named game object and returns the new component. The object itself is reached
	/// through the component's gameObject.
	/// </summary>
	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void BannersAndInterstitialsFollowLanguageAndAdHidden()
	{
		Host.Reset();
		IMobileSdkAdsUnityPlugin.Reset();
		// The culture picks the ad route: ja-JP registers plugin spots, while en-US creates an
		// AdMob object. CurrentUICulture is per-thread state, so the finally block puts it back.
		CultureInfo saved = CultureInfo.CurrentUICulture;
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
			imobManager.showBannerAd();
			imobManager.showBannerAd();
			Host.Frame();
			Assert.Equal("inline", IMobileSdkAdsUnityPlugin.registeredSpots["BANNER_SPOT_ID_ANDROID"]);
			// Both calls log a show, yet the spot is registered once in the dictionary, as inline.
			Assert.Equal(2, Host.Log.FindAll(l => l.StartsWith("[imobile] show BANNER_SPOT_ID_ANDROID Phone Center Bottom")).Count);
			Assert.True(IMobileSdkAdsUnityPlugin.visibility[1] && IMobileSdkAdsUnityPlugin.visibility[2]);
			Assert.Null(GameObject.Find("AdMob"));
			imobManager.hideAd();
			Assert.False(IMobileSdkAdsUnityPlugin.visibility[1] || IMobileSdkAdsUnityPlugin.visibility[2]);

			imobManager.showIntersticial();
			Host.Frame();
			Assert.Equal("fullscreen", IMobileSdkAdsUnityPlugin.registeredSpots["INTERSTITIAL_SPOT_ID_ANDROID"]);
			// Index 2 holds the third entry, after the two banner shows.
			Assert.Equal("INTERSTITIAL_SPOT_ID_ANDROID", IMobileSdkAdsUnityPlugin.shownSpots[2]);

			CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			imobManager.showBannerAd();
			Assert.NotNull(GameObject.Find("AdMob"));
			// The count is still 3 because the en-US banner goes through the AdMob object and adds
			// no spot.
			Assert.Equal(3, IMobileSdkAdsUnityPlugin.shownSpots.Count);
			imobManager.hideAd();
			Host.Frame();
			Assert.Null(GameObject.Find("AdMob"));

			// With AdHidden set in PlayerPrefs, no banner or interstitial appears under either
			// culture: there is no AdMob object and the count stays at 3.
			PlayerPrefs.SetInt("AdHidden", 100);
			imobManager.showBannerAd();
			imobManager.showIntersticial();
			CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
			imobManager.showBannerAd();
			Host.Frame();
			Assert.Null(GameObject.Find("AdMob"));
			Assert.Equal(3, IMobileSdkAdsUnityPlugin.shownSpots.Count);
		}
		finally { CultureInfo.CurrentUICulture = saved; }
	}

	[Fact]
	public void RevMobStartsOnceShowsFullScreenAndKeepsOneBanner()
	{
		Host.Reset();
		RevMob.Reset();
		Add<revmobSterter>("revmob");
		Add<revmobSterter>("revmob2");
		// Two starter components start the plugin only once between them.
		Assert.Equal(1, RevMob.startCount);
		revmobSterter.fullScreen();
		Assert.Equal(1, RevMob.fullscreenCount);

		revmobSterter.setBunnerBottom();
		revmobSterter.setBunnerBottom();
		// A second bottom banner hides and releases the first one, and the list keeps both
		// entries.
		Assert.Equal(2, RevMob.banners.Count);
		Assert.True(!RevMob.banners[0].isShowing && RevMob.banners[0].isReleased);
		Assert.True(RevMob.banners[1].isShowing && !RevMob.banners[1].isReleased);
		revmobSterter.hideBunnerBottom();
		Assert.True(!RevMob.banners[1].isShowing && RevMob.banners[1].isReleased);
		// Hiding with no banner shown writes nothing, as the unchanged log count shows.
		int logged = Host.Log.Count;
		revmobSterter.hideBunnerBottom();
		Assert.Equal(logged, Host.Log.Count);
	}

	[Fact]
	public void AppearFadesInAndOutAndBarWrapsThroughOne()
	{
		Host.Reset();
		UISprite inSprite = Add<UISprite>("in");
		UILabel inLabel = inSprite.gameObject.AddComponent<UILabel>();
		UILabel outLabel = Add<UILabel>("out");
		outLabel.alpha = 0f;
		// The arguments are an interval of 1 and a delay of 0.5. At t 1 the fade is halfway, since
		// (1 − 0.5) / 1 = 0.5. At t 1.75 the progress is 1.25, and that ends it.
		Appear.moveUI(inSprite.gameObject, 1f, 0.5f, Appear.IN);
		Appear.moveUI(outLabel.gameObject, 1f, 0.5f, Appear.OUT);
		UISlider looped = Add<UISlider>("looped"), straight = Add<UISlider>("straight");
		PtBarAnimation.Move(looped.gameObject, 0.2, 0.6, 0.25f, 1f, 1);
		PtBarAnimation.Move(straight.gameObject, 0.2, 0.6, 0.25f, 1f, 0);

		Host.Frame(0.25f);                                  // t 0.25: before both delays
		Assert.Equal(0f, inSprite.alpha);
		Assert.Equal(1f, outLabel.alpha);
		Assert.Equal(0.2f, looped.value, 3);
		var bar = new List<float>();
		for (int i = 0; i < 5; i++)
		{
			Host.Frame(0.25f);
			bar.Add(looped.value);
			if (i == 0) Assert.Equal(0.3f, straight.value, 3);                       // no loop: 0.2 + 0.4 * 0.25
			if (i == 2) Assert.True(inSprite.alpha == 0.5f && outLabel.alpha == 0.5f);   // t 1: half the interval
		}
		// 1.4 of travel per second from 0.2; past 1 it restarts from the last frame below 1 (t 0.75)
		Assert.Equal(new[] { 0.55f, 0.9f, 0.35f, 0.7f, 0.6f }, bar.ConvertAll(v => (float)System.Math.Round(v, 3)));
		Assert.Equal(0.6f, straight.value, 3);

		Host.Run(0.25f, 0.25f);                             // t 1.75: p 1.25, movers go
		// Past the end the alphas overshoot instead of stopping at 0 or 1. The label that shares
		// the sprite's object fades with it, and every Appear component is gone.
		Assert.True(inSprite.alpha > 1f && inLabel.alpha > 1f && outLabel.alpha < 0f);
		Assert.Empty(Object.FindObjectsOfType<Appear>());
	}

	[Fact]
	public void StateAIRunsTheCurrentStatesMethodAndKeepsItsTime()
	{
		Host.Reset();
		GameObject titan = new GameObject("titan");
		Animator anim = titan.AddComponent<Animator>();
		StateKyojin ai = titan.AddComponent<StateKyojin>();
		ai.currentState = "";                               // as the inspector saves an empty field
		ai.stateList = new[] { "Walk", "Attack" };
		// The state name carries a layer prefix, and the AI records the part after the dot that
		// appears in stateList.
		anim.SetState("Base Layer.Walk");
		Host.Frame(0.25f);
		Host.Frame(0.25f);
		Assert.Equal("Walk", ai.currentState);
		Assert.Equal(2, ai.walks);
		// The field holds the clock time of the last state change, not an elapsed span. Walk was
		// entered on the first frame at t 0.25, and Attack comes at t 0.75.
		Assert.Equal(0.25f, ai.timeSinceLastTransition);
		anim.SetState("Base Layer.Attack");
		Host.Frame(0.25f);
		Assert.Equal("Attack", ai.currentState);
		Assert.Equal(0.75f, ai.timeSinceLastTransition);
		Assert.Equal(1, ai.attacks);
		anim.SetState("Base Layer.Idle");
		Host.Frame(0.25f);
		// Idle is not in stateList, so no method runs and currentState stays at Attack.
		Assert.True(ai.walks == 2 && ai.attacks == 1);
		Assert.Equal("Attack", ai.currentState);
	}

	[Fact]
	public void PlayerAttacksOnRightButtonAndSwordHitsWhatTheRayMeets()
	{
		Host.Reset();
		GameObject player = new GameObject("player");
		Animator anim = player.AddComponent<Animator>();
		PlayerController pc = player.AddComponent<PlayerController>();
		// Only layer 8 takes sword damage. The wall below keeps its default layer.
		pc.sendDamageMask = 1 << 8;
		pc.swordSwing = Resources.Load<AudioClip>("bgm_normal");
		anim.SetFloat("Forward", 5f);
		// Holding the right button for one frame sets the Attack trigger, zeroes Forward and layer
		// 1's weight, and picks a whole Random value from 0 to 3.
		Host.SetMouseButton(1, true);
		Host.Frame();
		Assert.True(anim.IsTriggerSet("Attack"));
		Assert.Equal(0f, anim.GetLayerWeight(1));
		Assert.Equal(0f, anim.GetFloat("Forward"));
		float r = anim.GetFloat("Random");
		Assert.True(r == (int)r && r >= 0 && r <= 3);

		anim.ResetTrigger("Attack");
		// While a transition is running, no trigger is set and layer 1's weight goes to 1.
		anim.SetInTransition(true);
		Host.Frame();
		Assert.False(anim.IsTriggerSet("Attack"));
		Assert.Equal(1f, anim.GetLayerWeight(1));
		anim.SetInTransition(false);
		// Already in the Attack state, no trigger is set, but Forward is still forced to 0.
		anim.SetState("Base.Attack");
		anim.SetFloat("Forward", 3f);
		Host.Frame();
		Assert.False(anim.IsTriggerSet("Attack"));
		Assert.Equal(0f, anim.GetFloat("Forward"));

		// a nearer box off the mask, the target 1 unit ahead at sword height
		BoxCollider wall = Add<BoxCollider>("wall");
		// The wall spans z 0.75 to 0.85 at height 1, in front of the target's face at z 1. The ray
		// has to pass it because the wall is off the mask.
		wall.transform.position = new Vector3(0, 1, 0.8f);
		wall.size = new Vector3(1, 1, 0.1f);
		DamageTaker taker = Add<DamageTaker>("target");
		taker.gameObject.layer = 8;
		taker.gameObject.AddComponent<BoxCollider>();
		taker.transform.position = new Vector3(0, 1, 1.5f);
		// SendDamage hands the hit object an array of the stat name and the amount.
		player.SendMessage("SendDamage", 30);
		Assert.Equal(new object[] { "Health", 30 }, taker.got);
		AudioSource audio = player.GetComponent<AudioSource>();
		// The swing plays from an AudioSource that the controller added, with a minimum distance
		// of 12.
		Assert.True(audio.isPlaying && audio.clip == pc.swordSwing && audio.minDistance == 12f);

		taker.got = null;
		taker.transform.position = new Vector3(0, 1, 3.5f);  // front face at 3: out of reach
		player.SendMessage("SendDamage", 30);
		Assert.Null(taker.got);
		// The second call reuses that single AudioSource instead of adding another.
		Assert.Single(player.GetComponents<AudioSource>());
	}

	[Fact]
	public void TerrainGetsHeightAndSlopeLayersAndShaderGlobals()
	{
		Host.Reset();
		// Three samples across 300 units sit 150 apart. Heights of x·0.25·600 give 0, 150 and 300,
		// so each step rises as far as it runs: a 45° slope. The ramp is uniform, so the one-sided
		// differences at the edges also give 45°.
		var data = new TerrainData { heights = new float[3, 3], size = new Vector3(300, 600, 300), alphamapResolution = 3 };
		for (int y = 0; y < 3; y++)
			for (int x = 0; x < 3; x++) data.heights[y, x] = x * 0.25f;   // a 45° ramp along x
		Add<Terrain>("terrain").terrainData = data;
		Texture2D bump = new Texture2D(8, 8);
		Color red = new Color(1, 0, 0, 1), green = new Color(0, 1, 0, 1);
		var up = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		var layers = new List<TTexture> {
			new TTexture { index = 0, heightCurve = new AnimationCurve(new Keyframe(0, 1.5f)), color = red, useBump = true, bumpmap = bump },
			new TTexture { index = 0, heightCurve = up, color = green, useBump = true },
			new TTexture { index = 1, angleCurve = up, texture = new Texture2D(2, 2) },
		};
		TerrainTexturing.GenerateTexture(layers);

		float[,,] a = data.GetAlphamaps(0, 0, 3, 3);
		for (int x = 0; x < 3; x++)
		{
			// At x = 2 the weights are 0.25, 0.25 and 0.5, and at x = 0 they are 0.5, 0 and 0.5;
			// each set sums to 1.
			float h = x * 0.25f, s = 0.5f;                     // height 0..0.5, slope 45° / 90
			Assert.Equal((1 - h) * (1 - s), a[1, x, 0], 3);    // 1.5 capped to 1, then scaled by later layers
			Assert.Equal(h * (1 - s), a[1, x, 1], 3);
			Assert.Equal(s, a[1, x, 2], 3);
		}
		Assert.Same(layers[2].texture, data.splatPrototypes[2].texture);
		Assert.Equal(red, Shader.GetGlobalColor("_Color0"));
		Assert.Equal(green, Shader.GetGlobalColor("_Color1"));
		Assert.Same(bump, Shader.GetGlobalTexture("_Bump0"));
		// Layer 1 asks for a bump but has none, and layer 2 asks for none. Both still get a global
		// bump texture 3 wide.
		Assert.Equal(3, Shader.GetGlobalTexture("_Bump1").width);
		Assert.Equal(3, Shader.GetGlobalTexture("_Bump2").width);

		// A finer alphamap than the heightmap samples the heights at the same place on the terrain.
		Terrain.activeTerrain.terrainData = data = new TerrainData { heights = data.heights, size = data.size, alphamapResolution = 5 };
		TerrainTexturing.GenerateTexture(layers);
		a = data.GetAlphamaps(0, 0, 5, 5);
		// Alphamap column 2 of 5 lies 2/4 = 0.5 across, which is heightmap column 0.5·2 = 1 with
		// height 0.25. Column 4 maps to heightmap column 2, with height 0.5.
		Assert.Equal(0.25f * (1 - 0.5f), a[2, 2, 1], 3);   // the middle: heightmap column 1
		Assert.Equal(0.5f * (1 - 0.5f), a[2, 4, 1], 3);    // the edge: heightmap column 2
	}

	[Fact]
	public void RotatorsTurnByRateAndLightFlickersInRange()
	{
		Host.Reset();
		Rotate rotate = Add<Rotate>("rotate");
		rotate.axis = Vector3.up;
		rotate.rate = 90f;
		// After 60 default frames, the Rotate with rate 90 about y reads 90 and the auto rotator
		// reads 45 about z.
		Add<MC_AutoRotate>("auto").rotation = new Vector3(0, 0, 45f);
		Light light = Add<Light>("light");
		light.gameObject.AddComponent<LightFlicker>();
		float min = 9f, max = 0f;
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
			min = Mathf.Min(min, light.intensity);
			max = Mathf.Max(max, light.intensity);
		}
		Assert.Equal(90f, rotate.transform.eulerAngles.y, 1);
		Assert.Equal(45f, GameObject.Find("auto").transform.eulerAngles.z, 1);
		// The intensity stays within 1.5 to 1.85 on every frame and must spread by more than 0.1,
		// so it is not constant.
		Assert.True(min >= 1.5f && max <= 1.85f && max - min > 0.1f);
	}

	[Fact]
	public void QuestionGoesAfterFiveSecondsAndDepthTextureFollowsEnabled()
	{
		Host.Reset();
		GameObject question = Add<Question>("question").gameObject;
		Host.Run(5.25f, 0.25f);                             // started at 0.25: still there at 5.25
		Assert.True(question != null);
		Host.Frame(0.25f);
		// The object goes on the frame ending at 5.5, and a destroyed GameObject compares equal to
		// null.
		Assert.True(question == null);

		EnableDepthTexture depth = Add<EnableDepthTexture>("camera");
		Camera cam = depth.GetComponent<Camera>();
		// Adding the component brings a Camera and sets Depth. Disabling the component turns the
		// mode back to None.
		Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
		depth.enabled = false;
		Assert.Equal(DepthTextureMode.None, cam.depthTextureMode);
	}

	[Fact]
	public void InventoryExamplesEquipFromDatabaseAndSwapThroughSlot()
	{
		Host.Reset();
		InvDatabase.list.Clear();                           // Reset drops objects without OnDisable
		// draggedItem is static, so a value left over would change the slot clicks below. It is
		// cleared again at the end.
		UIItemSlot.draggedItem = null;
		InvDatabase db = Add<InvDatabase>("db");
		db.databaseID = 1;
		var sword = new InvBaseItem { id = 0, slot = InvBaseItem.Slot.Weapon, minItemLevel = 5, maxItemLevel = 5 };
		var shield = new InvBaseItem { id = 1, slot = InvBaseItem.Slot.Shield, minItemLevel = 2, maxItemLevel = 4 };
		db.items.AddRange(new[] { sword, shield });

		GameObject hero = new GameObject("hero");
		// The upper 16 bits give database 1 and the low bits the item. 1 << 16 is the sword (item
		// 0) and | 1 is the shield. | 7 matches no item, so it is logged as unresolved.
		hero.AddComponent<EquipItems>().itemIDs = new[] { 1 << 16, (1 << 16) | 1, (1 << 16) | 7 };
		Host.Frame();
		InvEquipment eq = hero.GetComponent<InvEquipment>();
		InvGameItem worn = eq.GetItem(InvBaseItem.Slot.Weapon);
		Assert.Same(sword, worn.baseItem);
		Assert.Equal(5, worn.itemLevel);
		// The level is drawn between minItemLevel and maxItemLevel: exactly 5 for the sword and 2
		// to 4 for the shield.
		Assert.InRange((int)worn.quality, 0, 11);
		Assert.InRange(eq.GetItem(InvBaseItem.Slot.Shield).itemLevel, 2, 4);
		Assert.Contains("Warning: Can't resolve the item ID of " + ((1 << 16) | 7), Host.Log);
		// EquipItems removes itself once it has equipped the items.
		Assert.Null(hero.GetComponent<EquipItems>());

		EquipRandomItem button = Add<EquipRandomItem>("button");
		button.SendMessage("OnClick");                      // no equipment: nothing
		button.equipment = Add<InvEquipment>("doll");
		db.items = new List<InvBaseItem>();
		// An empty database equips nothing, and every slot stays null.
		button.SendMessage("OnClick");
		Assert.All(button.equipment.equippedItems, Assert.Null);
		db.items.Add(shield);
		button.SendMessage("OnClick");
		Assert.Same(shield, button.equipment.GetItem(InvBaseItem.Slot.Shield).baseItem);

		UIEquipmentSlot slot = Add<UIEquipmentSlot>("slot");
		slot.equipment = eq;
		slot.slot = InvBaseItem.Slot.Weapon;
		slot.SendMessage("OnClick");                        // picks up what the slot shows
		Assert.Same(worn, UIItemSlot.draggedItem);
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
		var axe = new InvGameItem(2, new InvBaseItem { slot = InvBaseItem.Slot.Weapon });
		UIItemSlot.draggedItem = axe;
		// Clicking with an item in hand equips it. Into an empty slot the hand empties; over a
		// worn item they swap, so the hand then holds the replaced item.
		slot.SendMessage("OnClick");
		Assert.Same(axe, eq.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Null(UIItemSlot.draggedItem);
		UIItemSlot.draggedItem = worn;
		slot.SendMessage("OnClick");
		Assert.Same(worn, eq.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Same(axe, UIItemSlot.draggedItem);
		UIItemSlot.draggedItem = null;
	}

	[Fact]
	public void ChatParticipantAddsFollowingLabelUnderHudRootOrRemovesItself()
	{
		Host.Reset();
		// Each ChatParticipant clones this prefab, which carries a HUDText.
		GameObject prefab = Host.MakePrefab("label");
		prefab.AddComponent<HUDText>();
		ChatParticipant alone = Add<ChatParticipant>("alone");
		alone.prefab = prefab;
		Host.Frame();
		// With no HUDRoot in the scene, the participant removes its own component.
		Assert.Null(alone.gameObject.GetComponent<ChatParticipant>());

		GameObject root = Add<HUDRoot>("HUD").gameObject;
		ChatManager chat = Add<ChatManager>("chat");
		ChatParticipant avatar = Add<ChatParticipant>("avatar");
		avatar.prefab = prefab;
		Host.Frame();
		// With a HUDRoot present, the clone becomes its only child and follows the avatar, and the
		// ChatManager lists the avatar.
		Assert.Equal(1, root.transform.childCount);
		GameObject label = root.transform.GetChild(0).gameObject;
		Assert.Same(label.GetComponent<HUDText>(), avatar.hudText);
		Assert.Same(avatar.transform, label.GetComponent<UIFollowTarget>().target);
		Assert.Equal(new[] { avatar }, chat.participants);
	}
}
