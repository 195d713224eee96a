/*
 * Runs one mission scene. Start spawns the chosen character and shares it through other classes'
 * static fields. It then builds the stage, the enemy group and the goal for MissionCode or the
 * target game, and either plays an opening script or starts play at once, depending on
 * retryedCount. setSub steps through the script lines and sets start/end windows, which Update
 * checks against music time or time since loadedTime. Update also runs fades and the top/bottom
 * bars, sets UI visibility each frame and applies timed clear or failure rules. Most state is
 * static, so it outlives scene reloads and is shared with static entry points such as clearGame
 * and gameOver.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// Seconds from startedTime to the clearGame call; sent to rankings and shown as the target
	/// game's clear time.
	/// </summary>
	public static float clearedTime;
	
	/// <summary>
	/// Mission number; indexes enemy prefabs and condition strings as MissionCode-1 and names
	/// resources; set to -1 for the target game.
	/// </summary>
	public static int MissionCode = 10;
	
	/// <summary>
	/// Elapsed play seconds, refreshed every Update.
	/// </summary>
	public static float nowTime = -1.0f;
	private static float timeAttackedLimit = -1.0f;
	
	public RuntimeAnimatorController anim_controller;
	public RuntimeAnimatorController anim_controller_odd;
	
	public static bool isGameClear = false;
	private static MainChara player;

	/// <summary>
	/// Current mission script lines: subtitle text, optionally followed by "/start-end" seconds, or
	/// a marker such as &lt;start&gt;, &lt;end&gt;, &lt;seq1&gt;, &lt;seq2&gt;.
	/// </summary>
	private static string[] strs;
	/// <summary>
	/// Next script line setSub will read; -1 means no subtitle is running.
	/// </summary>
	public static int nowindex = -1;

	/// <summary>
	/// Display window in seconds for nowstr, compared with music time or time since loadedTime.
	/// </summary>
	private static float start;
	private static float end;
	
	/// <summary>
	/// Start branches on it: 0 plays the opening with music, 1 starts play and resumes the script
	/// after &lt;start&gt;, above 1 starts play with no script. startGame and destroyTheGame each
	/// add one, so SKIP during the opening (0 to 1) reloads into the resume path, and a retry after
	/// play began reaches 2 or more.
	/// </summary>
	public static int retryedCount = 0;
	private string str = string.Empty;
	private float continuedTime = -1.0f;
	/// <summary>
	/// Time play began plus 0.01 s; zero or below means play has not started, which gates the
	/// skip/back buttons and the HUD.
	/// </summary>
	private static float startedTime = -1.0f;

	/// <summary>
	/// Lines of the string_en resource; entries 0-9 are mission condition texts, 10-11 tutorial
	/// hints, 12 the target-game condition (p_ja_c matches for the string resource).
	/// </summary>
	public static string[] p_en_c;
	public string[] p_ja_c;
	private static string nowstr;

	/// <summary>
	/// Vertical offsets of the top and bottom bar anchors: 0 keeps them in place, reaching ±0.1
	/// slides them apart.
	/// </summary>
	private float upperRatio;
	private float downRatio;

	/// <summary>
	/// Set when the script hits &lt;end&gt; or a &lt;seq&gt; marker, or play starts without a
	/// script; Update then slides the bars out over 1 s from endingTime.
	/// </summary>
	private static bool isEnded = false;
	private static float endingTime;

	/// <summary>
	/// True from gameOver until 0.4 s of scaled time later, when Update starts the blackout and
	/// clears it.
	/// </summary>
	public static bool isGameOver = false;
	private static float gameOveredTime;
	private static GUITexture blood;
	private bool isContinueing = false;

	private AudioSource music;
	private static float loadedTime;
	
	/// <summary>
	/// Slides the bars back in over 1 s from endingTime, then hides the ad.
	/// </summary>
	public static bool isRestoring = false;
	/// <summary>
	/// Set when the script runs past its last line; Update then skips UI work and, 1.5 s after
	/// endingTime, leaves for the ranking scene.
	/// </summary>
	public static bool isBacking = false;
	/// <summary>
	/// When true, subtitle times follow the opening music's playback position instead of elapsed
	/// time.
	/// </summary>
	public static bool musicTimeMode = false;

	/// <summary>
	/// desplayContinue latches once a failure is shown; the first later frame with isGameOver false
	/// sets finalContinue and schedules the ranking scene.
	/// </summary>
	private static bool desplayContinue = false;
	private static bool finalContinue = false;
	/// <summary>
	/// When positive, replaces the elapsed time that the HUD shows and the timed rules use.
	/// </summary>
	public static float stoppingTime = -1.0f;
	
	/// <summary>
	/// Time at which Update calls goRanking; -1 when none is pending.
	/// </summary>
	public static float finalContinuedTime = -1.0f;

	/// <summary>
	/// Clears the retry state so the next load of the scene plays the full opening again.
	/// </summary>
	public static void resetTheGame(){
		retryedCount = 0;
		isBacking = false;
	}

	private static string p_en;
	private static string p_ja;

	public GUIStyle p_style;
	public GUIStyle tuto_style;
	
	/// <summary>
	/// Direction and start time of the black sprite's fade; fadeStartedTime at or below 0 stops
	/// Update from fading.
	/// </summary>
	private static bool isBlackOut;
	private static float fadeStartedTime = -1.0f;
	public static bool isGameOverWithGoal = false;

	/// <summary>
	/// Set in Start to the running GameManager.
	/// </summary>
	public static GameManager instance;
	public GameObject Splash;
	
	public UISprite black;
	public GameObject back;
	public UILabel retry;
	public GameObject skip;
	public UILabel condition;
	public UILabel sub;
	public UIAnchor downBack;
	public UIAnchor upperBack;
	public static UISprite title;
	
	public GameObject failed;
	public GameObject continue_b;
	public GameObject backtotitle;
	public GameObject complete;
	
	public UILabel tutorial;
	public UILabel num;
	public UILabel elapsed;

	/// <summary>
	/// Stage instance; kept inactive during the first-load opening and activated at &lt;start&gt;.
	/// </summary>
	private static GameObject Emvironment;

	public GameObject kyojin_1;
	public GameObject kyojin_2;
	public GameObject kyojin_3;
	public GameObject kyojin_4;
	public GameObject kyojin_5;
	public GameObject kyojin_6;
	public GameObject kyojin_7;
	public GameObject kyojin_8;
	public GameObject kyojin_9;
	public GameObject kyojin_10;

	public GameObject Mikasa;
	public GameObject Levi;
	public GameObject Christa;
	public GameObject Elen;

	public GameObject stage_normal;
	public GameObject stage_broken;

	/// <summary>
	/// Holds Kyojin.renderDist while the opening keeps it at 0; restored at &lt;start&gt;, or by
	/// the next Start if it is still 0.
	/// </summary>
	private static float kyojinrenderDist;

	void Start () {
		finalContinuedTime = -1.0f;
		instance = this;
		// Binds UI objects by scene name; if a name is missing, Find returns null and the
		// GetComponent call throws.
		black = GameObject.Find("o_black").GetComponent<UISprite>();
		back = GameObject.Find("o_back");
		retry = GameObject.Find("o_retry").GetComponent<UILabel>();
		skip = GameObject.Find("o_skip");
		condition = GameObject.Find("o_condition").GetComponent<UILabel>();
		sub = GameObject.Find("o_sub").GetComponent<UILabel>();
		downBack = GameObject.Find("o_downBack").GetComponent<UIAnchor>();
		upperBack = GameObject.Find("o_upperBack").GetComponent<UIAnchor>();
		title = GameObject.Find("o_title").GetComponent<UISprite>();
		tutorial = GameObject.Find("o_tutorial").GetComponent<UILabel>();
		failed = GameObject.Find("o_failed");
		continue_b = GameObject.Find("o_continue");
		backtotitle = GameObject.Find("o_backtotitle");
		complete = GameObject.Find("o_complete");
		num = GameObject.Find("o_r_num").GetComponent<UILabel>();
		elapsed = GameObject.Find("o_r_elaps").GetComponent<UILabel>();
		title.spriteName = "title_"+MissionCode;
		
		GameObject emptyTransform = GameObject.Find("player");
		
		// Order matters: the SelectedCharacter preference indexes this array, so 0 to 3 pick
		// Mikasa, Christa, Elen, Levi.
		GameObject[] characters = new GameObject[]{
			Mikasa, Christa, Elen, Levi
		};
		// Spawns at the placeholder's pose, destroys the placeholder and takes its name, so later
		// Find("player") calls reach the spawned object.
		GameObject playerObj = (GameObject)Instantiate(
			characters[PlayerPrefs.GetInt("SelectedCharacter")],
			emptyTransform.transform.position, emptyTransform.transform.rotation);
		Destroy(emptyTransform);
		playerObj.name = "player";
		GuiManager.chara = playerObj.GetComponent<MainChara>();
		CameraWork.main = playerObj.GetComponent<MainChara>();
		Threadring.player = playerObj.GetComponent<MainChara>();
		Kyojin.playerScript = playerObj.GetComponent<MainChara>();
		Radar1.player = playerObj.GetComponent<MainChara> ();
		selfBoxCollider.player = playerObj.GetComponent<MainChara> ();
		Kyojin.player = playerObj;
		CameraWork.target = playerObj;
		STAGE.player = playerObj;
		player = playerObj.GetComponent<MainChara>();
		// Kept muted until startGame; gameOver ignores calls while muted, so failure cannot occur
		// during the opening.
		player.isMute = true;
		Kyojin.kill_num_of_normal = 0;
		Kyojin.kill_num_of_odd = 0;
		isGameClear = false;
		continuedTime = -1.0f;
		// Starts fully black; dismissBlackOut in startGame fades it in.
		black.alpha = 1.0f;

		p_en = "Test Game";
		p_ja = "Test Game";
		// Splits on the platform newline and keeps empty entries, so line positions match the
		// fixed indexes used below.
		string sep = System.Environment.NewLine;
		TextAsset conds = Instantiate(Resources.Load<TextAsset>("string")) as TextAsset;
		p_ja_c = conds.text.Split(new string[]{ sep }, System.StringSplitOptions.None);
		conds = Instantiate(Resources.Load<TextAsset>("string_en")) as TextAsset;
		p_en_c = conds.text.Split(new string[]{ sep }, System.StringSplitOptions.None);

		GameObject EnvironmentTrans = GameObject.Find ("STAGE_EMPTY");

		// Target game: no enemies or goal, condition text from index 12, and MissionCode -1 so
		// play starts at once.
		if(TargetGameManager.isTargetGame){
			RenderSettings.fogColor = colorWith(15, 15, 15);
			Destroy (GameObject.Find ("KyojinMaker"));
			Emvironment = (GameObject)Instantiate (stage_normal, EnvironmentTrans.transform.position, EnvironmentTrans.transform.rotation);
			Emvironment.transform.parent = EnvironmentTrans.transform.parent;
			Destroy (GameObject.Find ("goal"));
			GoalManager.setGoalPos (false, Vector2.zero, Vector2.zero);
			p_en = p_en_c [12];
			p_ja = p_ja_c [12];
			MissionCode = -1;
			Destroy (title.gameObject);
			loadedTime = Time.time;
			Kyojin.kyojins = null;
			black.alpha = 0.0f;
			failed.GetComponent<UILabel>().text = "TIME IS OVER";
		}else{
			p_en = p_en_c[MissionCode-1];
			p_ja = p_ja_c[MissionCode-1];
			RenderSettings.fogColor = colorWith(95, 112, 118);
			failed.GetComponent<UILabel>().text = "MISSION FAILED";
			// Missions 4, 5, 6, 8 and 10 use the broken stage and keep KyojinMaker; the others use
			// the normal stage and drop it.
			if(MissionCode == 4 || MissionCode == 5 || MissionCode == 10 || MissionCode == 8 || MissionCode == 6){
				Emvironment = (GameObject)Instantiate(
					stage_broken, EnvironmentTrans.transform.position, EnvironmentTrans.transform.rotation);
			}else{
				Emvironment = (GameObject)Instantiate(
					stage_normal, EnvironmentTrans.transform.position, EnvironmentTrans.transform.rotation);
				Destroy (GameObject.Find ("KyojinMaker"));
			}
			Emvironment.transform.parent = EnvironmentTrans.transform.parent;
			Kyojin.kyojins = new ArrayList();
			GameObject[] kys = new GameObject[]{
				kyojin_1, kyojin_2, kyojin_3, kyojin_4, kyojin_5,
				kyojin_6, kyojin_7, kyojin_8, kyojin_9, kyojin_10
			};
			
			// Each child of the mission's enemy group joins Kyojin.kyojins and is frozen with
			// allstop until startGame releases it; mission 5 also sets isIw.
			GameObject kyojinTrans = GameObject.Find("Empties").transform.FindChild("Kyojin_empty").gameObject;
			GameObject kyojinParent = (GameObject)Instantiate(kys[MissionCode-1], kyojinTrans.transform.position, kyojinTrans.transform.rotation);
			for(int i = 0; i < kyojinParent.transform.childCount; i ++){
				GameObject child = kyojinParent.transform.GetChild (i).gameObject;
				Kyojin.kyojins.Add(child);
				child.GetComponent<Kyojin>().allstop = true;
				if(MissionCode == 5){
					child.GetComponent<Kyojin>().isIw = true;
				}
			}
			GameObject goal = GameObject.Find("goal");
			// Only missions 3, 5, 6 and 10 keep the goal; 6 and 10 also move and rescale it. Each
			// kept case passes GoalManager its XZ rectangle.
			if(MissionCode != 3 && MissionCode != 5 && MissionCode != 10 && MissionCode != 6){
				Destroy(goal);
				GoalManager.setGoalPos(false, Vector2.zero, Vector2.zero);
			}else if(MissionCode == 6){
				goal.transform.localScale = new Vector3(1200f, 43f, 27f);
				goal.transform.position = new Vector3(20f, 0.900f, goal.transform.position.z);
				GoalManager.setGoalPos(true, new Vector2(12.04f, 188.85f), new Vector2(27.97f, 1389.01f));
			}else if(MissionCode == 10){
				goal.transform.localScale = new Vector3(94.0f, 85.0f, 104.0f);
				goal.transform.position = new Vector3(487.0f, 42.0f, 797.0f);
				GoalManager.setGoalPos(true, new Vector2(435.4500f, 749.5526f), new Vector2(538.5400f, 844.395f));
			}else{
				GoalManager.setGoalPos(true, new Vector2(16.6f, 755.35f), new Vector2(43.175f, 822.46f));
			}
			// Restores the render distance if an earlier load left it at 0.
			if(Kyojin.renderDist == 0){
				Kyojin.renderDist = kyojinrenderDist;
			}
			// First load: render distance 0 and an inactive stage during the opening; mission
			// music plays unless Quality is 2, and musicTimeMode follows whether a clip loaded.
			if(retryedCount == 0){
				kyojinrenderDist = Kyojin.renderDist;
				Kyojin.renderDist = 0;
				Emvironment.SetActive(false);
				music = GameObject.Find("opening").GetComponent<AudioSource>();
				if(PlayerPrefs.GetInt("Quality") != 2){
					music.clip = (AudioClip)Resources.Load("snd_mission_"+MissionCode);
				}else{
					music.clip = null;
				}
				musicTimeMode = music.clip != null;
				music.Play();
			}else{
				// On later loads the title is removed at once.
				Destroy (title.gameObject);
			}
			loadedTime = Time.time;
			player.enemyNum = Kyojin.kyojins.Count;
		}
		
		Destroy(EnvironmentTrans);
		imobManager.hideAd();
		Time.timeScale = 1.0f;
		fadeStartedTime = -1;
		finalContinue = false;
		isGameOverWithGoal = false;
		desplayContinue = false;
		isEnded = false;
		isRestoring = false;
		stoppingTime = -1;
		// Rain is kept only for mission 2.
		if(MissionCode != 2){
			Destroy(GameObject.Find("Rain Heavy"));
		}
		if(MissionCode == -1){
			startGame ();
			isEnded = true;
			endingTime = Time.time;
		}else{
			// Loads the script even on retries, because jumpToStarting reads strs.
			startSub (0);
			// Above 1: no script; nowindex -1 hides subtitles and the bars slide out at once.
			if(retryedCount > 1){
				print("retry");
				startGame ();
				nowindex = -1;
				isEnded = true;
				endingTime = Time.time;
			}else if(retryedCount == 1){
				print("retry - first");
				startGame ();
				jumpToStarting();
				setSub ();
			}
		}
		upperRatio = 0.0f;
		downRatio = 0.0f;
		blood = GameObject.Find("blood").GetComponent<GUITexture>();
		blood.color = new Color(1.0f, 0.0f, 0.0f, 0.0f);
		tipsView.closeTips();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Maps 0-255 channels to Unity's 0-1 range, e.g. 95 becomes about 0.373.
	/// </summary>
	public static Color colorWith(int r, int g, int b){
		return new Color(r/255.0f, g/255.0f, b/255.0f);
	}
	/// <summary>
	/// Loads mission_&lt;MissionCode&gt;, with _en on non-Japanese systems, into strs. setSub reads
	/// the line, then end collapses to start and nowindex rewinds, so Update re-reads the same line
	/// once subTime passes end. E.g. with start 0 and an untimed first line, the first pass sets
	/// start 1 and end 1, and the re-read shows the line from 2 s to 4.5 s.
	/// </summary>
	public void startSub(int index){
		string sep = System.Environment.NewLine;
		nowindex = index;
		string langIndex = (isJapanese()) ? "" : "_en";
		TextAsset conds = Instantiate(Resources.Load<TextAsset>("mission_"+MissionCode+langIndex)) as TextAsset;
		strs = conds.text.Split(new string[]{ sep }, System.StringSplitOptions.None);
		setSub ();
		end = start;
		nowindex = index;
	}
	
	void Update () {
		// Mission 8 clears once 20 enemies are gone, counted as enemyNum minus enemyAliveNum.
		if(MissionCode == 8){
			if(player.enemyNum - player.enemyAliveNum >= 20 && !isGameClear){
				clearGame();
			}
		}

		// Time.time runs at timeScale, so scaling the duration keeps the fade one real second,
		// e.g. 0.3 s of game time at timeScale 0.3.
		float fadeDuration = 1.0f * Time.timeScale;
		
		// Alpha ramps from 0 to 1 for a blackout or from 1 to 0 for a dismissal; the sprite's
		// collider is on only while alpha is above 0.5.
		if(Time.time - fadeStartedTime < fadeDuration && fadeStartedTime > 0){
			float alpha = (Time.time - fadeStartedTime) / fadeDuration;
			if(!isBlackOut){
				alpha = 1.0f - alpha;
			}
			black.alpha = alpha;
			black.gameObject.GetComponent<Collider>().enabled = (black.alpha > 0.5f);
		}
		if(isBacking && endingTime + 1.5f < Time.time){
			print("GO BACK");
			destroyTheGame();
			goRanking();
			return;
		}
		if(isBacking){
			return;
		}
		// ratio reaches 0.1 after 1 s, moving the bars fully apart; the banner then shows and the
		// bars stay at that offset.
		if(isEnded){
			float ratio = (Time.time - endingTime) * 0.1f;
			downRatio = -ratio;
			upperRatio = ratio;
			if(ratio > 0.1f){
				imobManager.showBannerAd();
				isEnded = false;
			}
		}
		// Mirror of the slide above: the bars return from ±0.1 to 0 over 1 s.
		if(isRestoring){
			float ratio = (Time.time - endingTime) * 0.1f;
			downRatio = -0.1f + ratio;
			upperRatio = 0.1f - ratio;
			if(ratio > 0.1f){
				isRestoring = false;
				imobManager.hideAd();
			}
		}
		// nowstr shows only strictly inside (start, end), and the next line is read once time
		// passes end; e.g. "text/3.0-5.5" shows between 3.0 and 5.5 s.
		if(nowindex != -1){
			float subTime = (musicTimeMode) ? music.time : Time.time - loadedTime;
			if(subTime > start && subTime < end){
				str = nowstr;
			}else{
				str = string.Empty;
				if(subTime > end){
					setSub();
				}
			}
		}else{
			str = string.Empty;
		}
		if(isGameOver){
			str = string.Empty;
		}
		// 0.4 s is scaled time, so at timeScale 0.3 the blackout begins about 1.3 real seconds
		// after death.
		if(isGameOver && (Time.time - gameOveredTime) > 0.4f){
			startBlackOut();
			continuedTime = Time.time;
			isGameOver = false;
		}
		if(isContinueing && (Time.time - continuedTime) > 0.25f && continuedTime > 0){
			Time.timeScale = 1.0f;
			continuedTime = -1.0f;
			isContinueing = true;
		}
		// Each toggled UI object is hidden first and re-enabled below only if its condition holds
		// this frame.
		complete.SetActive(false);
		continue_b.SetActive(false);
		backtotitle.SetActive(false);
		upperBack.gameObject.SetActive(false);
		downBack.gameObject.SetActive(false);
		skip.SetActive (false);
		back.SetActive(false);
		tutorial.gameObject.SetActive(false);
		failed.SetActive(false);
		
		if(isBacking){
			return;
		}
		// Once a shown failure's slow motion is over, speed returns to normal, finalContinue
		// latches and rankings load 1 s later.
		if(desplayContinue && !isGameOver){
			Time.timeScale = 1.0f;
			finalContinue = true;
			if(finalContinuedTime < 0)finalContinuedTime = Time.time + 1.0f;
		}
		if(finalContinuedTime > 0 && Time.time > finalContinuedTime){
			finalContinuedTime = -1.0f;
			goRanking();
		}

		if(!ManuplaterManager.isSettingDisplayed){
			upperBack.gameObject.SetActive(true);
			downBack.gameObject.SetActive(true);
			upperBack.relativeOffset = new Vector2(0, upperRatio);
			downBack.relativeOffset = new Vector2(0, downRatio);
		}
		sub.text = str;
		// Skip appears only during play, with settings closed and the bars fully in (downRatio
		// above -0.01).
		if(!isGameClear && !isContinueing && startedTime > 0 && !ManuplaterManager.isSettingDisplayed && downRatio > -0.01f){
			skip.SetActive (true);
		}
		if(isGameClear){
			if(TargetGameManager.isTargetGame){
				TargetGameManager.showScore();
			}else{
				complete.SetActive(true);
			}
		}
		float _elapsedTime = Time.time - startedTime;

		nowTime = _elapsedTime;
		if(stoppingTime > 0)_elapsedTime = stoppingTime;

		// Reads SKIP before play starts, when a retry reloads straight into play; RETRY during
		// play; BACK after a clear or failure, when it leads to rankings.
		string retry_str = startedTime > 0 ? "RETRY" : "SKIP";
		if(isGameClear || isGameOver || finalContinue){
			retry_str = "BACK";
		}
		retry.text = retry_str;
		if(!isGameOver && !isGameClear && startedTime > 0){
			back.SetActive(true);
		}

		if(isGameOver || finalContinue){
			desplayContinue = true;
			failed.SetActive(true);
			// After a failure the render distance grows to 10000.
			Kyojin.renderDist = 10000;
			if(finalContinue){
				back.SetActive(false);
			}
		}else if(!isContinueing && startedTime > 0 && !ManuplaterManager.isSettingDisplayed){
			// Mission 1 shows tutorial hint 10 between 2 and 8 s of play and hint 11 between 10
			// and 16 s.
			if(MissionCode == 1){
				string tutorialStr = null;
				if(_elapsedTime > 2f && _elapsedTime < 8f){
					if(isJapanese()){
						tutorialStr = p_ja_c[10];
					}else{
						tutorialStr = p_en_c[10];
					}
				}
				if(_elapsedTime > 10f && _elapsedTime < 16f){
					if(isJapanese()){
						tutorialStr = p_ja_c[11];
					}else{
						tutorialStr = p_en_c[11];
					}
				}
				if(tutorialStr != null){
					tutorial.gameObject.SetActive(true);
					tutorial.text = tutorialStr;
				}
			}
			condition.text = (isJapanese()) ? p_ja : p_en;
			if(TargetGameManager.isTargetGame){
				// Shows remaining targets over the original count.
				num.text = TargetGameManager.targets.Count + "/" + TargetGameManager.OriginalTargetNum;
				if(isGameClear){
					elapsed.text = "CLEAR TIME\n" + clearedTime.ToString("F1");
				}else{
					elapsed.text = "ELAPSED TIME\n" + _elapsedTime.ToString("F1");
				}
			}else{
				num.text = player.enemyAliveNum + "/" + player.enemyNum;
				elapsed.text = "ELAPSED TIME\n"+_elapsedTime.ToString("F1");
				// Mission 8 is a 300 s limit that ends in failure; mission 10 is a 480 s limit
				// that ends in a clear.
				if(MissionCode == 8){
					elapsed.text += " / 300";
					if(_elapsedTime > 300){
						gameOver();
					}
				}else if(MissionCode == 10){
					elapsed.text += " / 480";
					// Clears on the first frame at or past 480 seconds.
					if(_elapsedTime >= 480f){
						clearGame();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A target game with targets left goes to the menu through a 2 s tips screen; otherwise the
	/// results go to rankings.
	/// </summary>
	void onBack(){
		Time.timeScale = 1.0f;
		if(TargetGameManager.isTargetGame && TargetGameManager.targets.Count != 0){
			destroyTheGame();
			tipsView.showTipsAndGo(true, "menu", 2.0f);
		}else{
			goRanking();
		}
	}

	/// <summary>
	/// Time is clearedTime after a clear, else time since startedTime. Target games report rings as
	/// original minus remaining targets, e.g. 10 with 3 left gives 7; missions report the two kill
	/// counts.
	/// </summary>
	void goRanking(){
		RankingUtils.mode = TargetGameManager.isTargetGame ? RankingUtils.MODE_SPECIAL : RankingUtils.MODE_USUAL;
		RankingUtils.missionNumber = (TargetGameManager.isTargetGame ? TargetGameManager.gameNumber : MissionCode);
		RankingUtils.time = isGameClear ? clearedTime : (Time.time - startedTime);
		if(TargetGameManager.isTargetGame){
			RankingUtils.rings = TargetGameManager.OriginalTargetNum - TargetGameManager.targets.Count;
		}else{
			RankingUtils.titan_standard = Kyojin.kill_num_of_normal;
			RankingUtils.titan_odds = Kyojin.kill_num_of_odd;
		}
		destroyTheGame();
		imobManager.hideAd();
		Application.LoadLevel("Ranking");
	}
	
	/// <summary>
	/// jumpToEnding leaves nowindex one past &lt;end&gt;; stepping back makes setSub read
	/// &lt;end&gt; itself, which ends the subtitles and slides the bars out.
	/// </summary>
	void onSkip(){
		jumpToEnding();
		nowindex --;
		setSub();
	}
	/// <summary>
	/// After a clear or failure this goes to rankings; otherwise it resets the play state and
	/// reloads the scene.
	/// </summary>
	void onRetry () {
		Time.timeScale = 1.0f;
		if(isGameClear || isGameOver || finalContinue){
			goRanking();
			destroyTheGame();
		}else{
			destroyTheGame();
			restartGame();
		}
	}
	
	/// <summary>
	/// strs must contain the marker; otherwise the index runs past the array and throws.
	/// </summary>
	private static void jumpToEnding(){
		nowindex = 0;
		while(!strs[nowindex ++].Equals("<end>")){
			
		}
	}
	private static void jumpToStarting(){
		nowindex = 0;
		while(!strs[nowindex ++].Equals("<start>")){
			
		}
	}
	/// <summary>
	/// Leaves nowindex one past the &lt;seqN&gt; line; the marker must exist, as for the other
	/// jumps.
	/// </summary>
	private static void jumpToIndexOf(int index){
		nowindex = 0;
		print ("<seq"+index+">");
		while(!strs[nowindex ++].Equals("<seq"+index+">")){
			
		}
	}
	/// <summary>
	/// Reads strs[nowindex] and advances. Running past the last line blacks out and sets isBacking;
	/// &lt;end&gt;, &lt;seq1&gt; and &lt;seq2&gt; stop subtitles and slide the bars out;
	/// &lt;start&gt; starts play, reads the next line, shows the stage and restores the render
	/// distance. Target games have no script and return at once.
	/// </summary>
	public static void setSub(){
		if(TargetGameManager.isTargetGame)return;
		if(nowindex == strs.Length){
			startBlackOut();
			isBacking = true;
			endingTime = Time.time;
			return;
		}
		// Subtitle text is the part before the first '/'.
		nowstr = strs[nowindex].Split(new string[]{"/"}, System.StringSplitOptions.None)[0];
		print("setSub "+nowstr);
		if(nowstr.Equals("<end>")){
			nowindex = -1;
			isEnded = true;
			endingTime = Time.time;
			return;
		}else if(nowstr.Equals("<start>")){
			startGame ();
			nowindex ++;
			setSub();
			Emvironment.SetActive(true);
			Kyojin.renderDist = kyojinrenderDist;
			Destroy (title.gameObject);
			return;
		}else if(nowstr.Equals("<seq1>")){
			nowindex = -1;
			isEnded = true;
			endingTime = Time.time;
			return;
		}else if(nowstr.Equals("<seq2>")){
			nowindex = -1;
			isEnded = true;
			endingTime = Time.time;
			return;
		}
		// An untimed line starts 1 s after the previous end and lasts 2.5 s: after a line ending
		// at 5.5 the next shows from 6.5 to 9.0. Timed lines carry "start-end" after the slash.
		if(strs[nowindex].Split(new string[]{"/"}, System.StringSplitOptions.None).Length == 1){
			start = end+1.0f;
			end = start + 2.5f;
		}else{
			string tstr = strs[nowindex].Split(new string[]{"/"}, System.StringSplitOptions.None)[1];
			print("start:"+tstr.Split(new string[]{"-"}, System.StringSplitOptions.None)[0]);
			start = (float)double.Parse(tstr.Split(new string[]{"-"}, System.StringSplitOptions.None)[0]);
			print("end:"+tstr.Split(new string[]{"-"}, System.StringSplitOptions.None)[1]);
			end = (float)double.Parse(tstr.Split(new string[]{"-"}, System.StringSplitOptions.None)[1]);
		}
		nowindex ++;
	}
	/// <summary>
	/// Adds one to retryedCount, times subtitles from now, unfreezes registered enemies, unmutes
	/// the player, fades in and plays bgm_target or bgm_normal (no clip at Quality 2). The 0.01 s
	/// offset keeps startedTime above 0 even when Time.time is 0, since startedTime &gt; 0 marks
	/// that play has begun.
	/// </summary>
	private static void startGame(){
		print("START GAME");
		retryedCount ++;
		musicTimeMode = false;
		loadedTime = Time.time;
		
		start = 0;
		end = 0;
		
		if(Kyojin.kyojins != null){
			foreach(GameObject k in Kyojin.kyojins) {
				k.GetComponent<Kyojin>().allstop = false;
			}
		}
		
		player.isMute = false;
		dismissBlackOut();
		startedTime = Time.time + 0.01f;
		AudioSource bgm = GameObject.Find("bgm").GetComponent<AudioSource>();
		if(PlayerPrefs.GetInt("Quality") != 2){
			if(TargetGameManager.isTargetGame){
				bgm.clip = (AudioClip)Resources.Load("bgm_target");
			}else{
				bgm.clip = (AudioClip)Resources.Load("bgm_normal");
			}
		}else{
			bgm.clip = null;
		}
		bgm.Play();
	}

	/// <summary>
	/// The first retry reloads directly; later ones go through a 3 s tips screen.
	/// </summary>
	public static void restartGame(){
		Time.timeScale = 1.0f;
		if(retryedCount < 2){
			Application.LoadLevel ("main");
		}else{
			tipsView.showTipsAndGo(true, "main", 3.0f);
		}
	}

	/// <summary>
	/// Plays the script after &lt;seq1&gt;: the bars slide back in, timing restarts now, and start
	/// = end = 1 makes an untimed first line show from 2 s to 4.5 s.
	/// </summary>
	public static void startSeq1(){
		jumpToIndexOf (1);

		isRestoring = true;
		endingTime = Time.time;
		loadedTime = Time.time;
		start = 1;
		end = 1;
		setSub ();
	}
	/// <summary>
	/// Same as startSeq1 for the &lt;seq2&gt; section.
	/// </summary>
	public static void startSeq2(){
		jumpToIndexOf (2);
		
		isRestoring = true;
		endingTime = Time.time;
		loadedTime = Time.time;
		start = 1;
		end = 1;
		setSub ();
	}
	
	/// <summary>
	/// Runs once per game. Missions store 100 under mission_&lt;MissionCode&gt; and play the lines
	/// after &lt;end&gt;. Target games keep the lowest clear time under target_&lt;gameNumber&gt;,
	/// with 0 meaning none stored, and schedule rankings 3 s later. The shown time is then frozen,
	/// and loadedTime resets so the closing lines are timed from the clear.
	/// </summary>
	public static void clearGame(){
		if(isGameClear)return;
		
		clearedTime = Time.time - startedTime;

		if(!TargetGameManager.isTargetGame){
			PlayerPrefs.SetInt("mission_"+MissionCode, 100);
			PlayerPrefs.Save();
			jumpToEnding();
			start = 1;
			end = 1;
			setSub();
		}else{
			float lastTime = PlayerPrefs.GetFloat("target_"+TargetGameManager.gameNumber);
			if(finalContinuedTime < 0)finalContinuedTime = Time.time + 3.0f;
			if(lastTime > clearedTime || lastTime == 0){
				lastTime = clearedTime;
				TargetGameManager.showScore();
				PlayerPrefs.SetFloat("target_"+TargetGameManager.gameNumber, clearedTime);
				PlayerPrefs.Save();
			}
		}
		isGameClear = true;
		
		isRestoring = true;
		endingTime = Time.time;
		stoppingTime = (Time.time - loadedTime);
		loadedTime = Time.time;
	}
	
	/// <summary>
	/// Ignored while the player is muted (opening or an earlier failure) or after a clear; slows
	/// time to 0.3 and tints the blood overlay to 20% opacity.
	/// </summary>
	public static void gameOver(){
		if(!player.isMute && !isGameClear){
			player.isMute = true;
			isGameOver = true;
			Time.timeScale = 0.3f;
			blood.color = new Color(1.0f, 0.0f, 0.0f, 0.2f);
			gameOveredTime = Time.time;
			stoppingTime = Time.time;
		}
	}

	/// <summary>
	/// Marks the failure as coming from the goal before running the usual game-over path.
	/// </summary>
	public static void gameOverWithGoal(){
		isGameOverWithGoal = true;
		gameOver();
	}

	/// <summary>
	/// Resets per-play state before the scene is left; the added retryedCount decides the next
	/// Start's path.
	/// </summary>
	public void destroyTheGame(){
		retryedCount ++;
		musicTimeMode = false;
		isGameOver = false;
		isContinueing = false;
		player.render.removeAll();
		continuedTime = -1.0f;
		Time.timeScale = 1.0f;
		startedTime = -1.0f;
		Kyojin.kyojins = null;
	}

	/// <summary>
	/// Records pose and name of each child of "buildings" except index 0, destroys them, then
	/// rebuilds each as a copy of child 0 with the recorded values. Destroy takes effect at frame
	/// end, so child 0 stays the same template throughout the copy loop.
	/// </summary>
	public void adjustBuildings(){
		ArrayList os = new ArrayList();
		Transform trans = GameObject.Find("buildings").transform;
		for(int i = trans.childCount - 1;i > 0;i --){
			ObjectData od = new ObjectData();
			Transform child = trans.GetChild(i);
			os.Add (od);
			od.rotation = child.rotation;
			od.position = child.position;
			od.localScale = child.localScale;
			od.name = child.gameObject.name;
			Destroy(child.gameObject);
		}
		foreach(ObjectData od in os){
			GameObject toCopyObj = trans.GetChild(0).gameObject;
			GameObject child = (GameObject)Instantiate(toCopyObj);
			child.transform.parent = trans;
			child.transform.position = od.position;
			child.transform.rotation = od.rotation;
			child.transform.localScale = od.localScale;
			child.name = od.name;
		}
	}

	/// <summary>
	/// Both start a one-real-second fade that Update applies to the black sprite.
	/// </summary>
	public static void startBlackOut(){
		isBlackOut = true;
		fadeStartedTime = Time.time;
	}

	public static void dismissBlackOut(){
		isBlackOut = false;
		fadeStartedTime = Time.time;
	}

	/// <summary>
	/// Pose and name snapshot used by adjustBuildings.
	/// </summary>
	private class ObjectData{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale;
		public string name;
	}
	
	/// <summary>
	/// Compares the name of the SystemLanguage value.
	/// </summary>
	public static bool isJapanese(){
		return Application.systemLanguage.ToString() == "Japanese";
	}

}
