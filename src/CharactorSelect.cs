/*
 * Drives a character-select screen on top of a menu scene. Start turns off the stage lights,
 * labels and arrows, respawns the model of the character saved under "SelectedCharacter", and
 * slides the left menu in. goSelect lights the stage, moves the camera and hides both menus; about
 * a second later Update fills in the labels through setCharacter. setCharacter locks or unlocks
 * the choice and swaps the model through setCharacterModel. onSelect saves an unlocked choice and
 * goBack restores the menu.
 */
using UnityEngine;

public class CharactorSelect : MonoBehaviour {

	private Light light;
	private Light spot;
	public static int MIKASA = 0;
	public static int LEVI = 1;
	private UILabel l_name;
	private UILabel l_explain;
	private GameObject select;
	private GameObject left;
	private GameObject right;

	private int selected;

	public GameObject mikasa_obj;
	public GameObject christa_obj;
	public GameObject levi_obj;
	public GameObject elen_obj;

	public Material disabledMat;

	/// <summary>
	/// True when the shown character may be confirmed; setCharacterModel reads it to choose the
	/// greyed material, so it must be set before a model is swapped in.
	/// </summary>
	private bool isSelectable;
	/// <summary>
	/// Holds -1 when no transition is pending; otherwise holds the Time.time at which goSelect ran.
	/// </summary>
	private float TransitionTime;

	private GameObject left_remove;
	private GameObject left_mikasa;
	private GameObject left_twitter;
	private GameObject left_quality;

	private bool isSelectMode;

	// Use this for initialization
	void Start () {
		isSelectMode = false;
		this.light = GameObject.Find("Chara_Light").GetComponent<Light>();
		this.spot = GameObject.Find("Chara_Spot").GetComponent<Light>();
		this.light.intensity = 0;
		this.spot.intensity = 0;

		this.l_name = GameObject.Find("name").GetComponent<UILabel>();
		this.l_explain = GameObject.Find("explain").GetComponent<UILabel>();
		this.l_name.gameObject.SetActive(false);
		this.l_explain.gameObject.SetActive(false);
		this.TransitionTime = -1;

		select = GameObject.Find("select");
		left = GameObject.Find("left");
		right = GameObject.Find("right");
		select.SetActive(false);
		left.SetActive(false);
		right.SetActive(false);

		// Set before the first model is spawned so the starting model never gets disabledMat.
		isSelectable = true;

		this.selected = PlayerPrefs.GetInt("SelectedCharacter");
		setCharacterModel(this.selected).GetComponent<Animator>().SetTrigger("keirei");
		left_remove = GameObject.Find("left_remove");
		left_mikasa = GameObject.Find("left_mikasa");
		left_twitter = GameObject.Find("left_twitter");
		left_quality = GameObject.Find("left_quality");
		showLeftMenu();
	}
	
	// Update is called once per frame
	void Update () {
		// Fires once per goSelect: if goSelect ran at time 10, the labels appear on the first
		// frame after time 11, and resetting to -1 stops it repeating.
		if(Time.time - TransitionTime > 1 && TransitionTime > 0) {
			this.l_name.gameObject.SetActive(true);
			this.l_explain.gameObject.SetActive(true);
			this.TransitionTime = -1;
			this.setCharacter(this.selected);
		}
	}

	public void goSelect() {
		GameObject.Find("Character").GetComponent<Animator>().SetTrigger("idle");
		this.spot.intensity = 4.58f;
		this.light.intensity = 0.89f;
		this.TransitionTime = Time.time;
		Camera.main.GetComponent<CameraBlur>().goSecondPos();
		this.hideLeftMenu();
		GameObject.Find("RightMenuHiding").GetComponent<RightMenuHiding>().hide();
	}

	public void goBack() {
		this.spot.intensity = 0;
		this.light.intensity = 0;
		this.l_name.gameObject.SetActive(false);
		this.l_explain.gameObject.SetActive(false);
		select.SetActive(false);
		left.SetActive(false);
		right.SetActive(false);
		Camera.main.GetComponent<CameraBlur>().goFirstPos();
		GameObject.Find("RightMenuHiding").GetComponent<RightMenuHiding>().show();
		showLeftMenu();
	}

	public void onQuality() {

	}
	public void hideLeftMenu() {
		// Each item's x offset is first reset to 0, keeping its y, so every slide-out starts from
		// the same place.
		this.left_remove.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, this.left_remove.GetComponent<UIAnchor>().relativeOffset.y);
		this.left_mikasa.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, this.left_mikasa.GetComponent<UIAnchor>().relativeOffset.y);
		this.left_twitter.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, this.left_twitter.GetComponent<UIAnchor>().relativeOffset.y);
		this.left_quality.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, this.left_quality.GetComponent<UIAnchor>().relativeOffset.y);
		// Each item gets a -0.3 horizontal shift; the durations shrink from 0.9 to 0.6 while the
		// last argument rises from 0 to 0.3, giving a staggered exit.
		ScreenUtil.moveUI(this.left_quality, new Vector2(-0.3f, 0), 0.9f ,ScreenUtil.CURVEMODE_EASEIN, false, 0);
		ScreenUtil.moveUI(this.left_remove, new Vector2(-0.3f, 0), 0.8f ,ScreenUtil.CURVEMODE_EASEIN, false, 0.1f);
		ScreenUtil.moveUI(this.left_mikasa, new Vector2(-0.3f, 0), 0.7f ,ScreenUtil.CURVEMODE_EASEIN, false, 0.2f);
		ScreenUtil.moveUI(this.left_twitter, new Vector2(-0.3f, 0), 0.6f ,ScreenUtil.CURVEMODE_EASEIN, false, 0.3f);
	}
	public void showLeftMenu() {
		this.left_mikasa.SetActive(true);
		this.left_remove.SetActive(true);
		this.left_twitter.SetActive(true);
		this.left_quality.SetActive(true);
		// Items start 0.3 to the left and are then shifted by +0.3 back to x = 0, mirroring
		// hideLeftMenu.
		this.left_remove.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.3f, this.left_remove.GetComponent<UIAnchor>().relativeOffset.y);
		this.left_mikasa.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.3f, this.left_mikasa.GetComponent<UIAnchor>().relativeOffset.y);
		this.left_twitter.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.3f, this.left_twitter.GetComponent<UIAnchor>().relativeOffset.y);
		this.left_quality.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.3f, this.left_quality.GetComponent<UIAnchor>().relativeOffset.y);
		ScreenUtil.moveUI(this.left_quality, new Vector2(0.3f, 0), 1.8f ,ScreenUtil.CURVEMODE_EASEOUT, false, 0);
		ScreenUtil.moveUI(this.left_remove, new Vector2(0.3f, 0), 1.6f ,ScreenUtil.CURVEMODE_EASEOUT, false, 0);
		ScreenUtil.moveUI(this.left_mikasa, new Vector2(0.3f, 0), 1.4f ,ScreenUtil.CURVEMODE_EASEOUT, false, 0.1f);
		ScreenUtil.moveUI(this.left_twitter, new Vector2(0.3f, 0), 1.3f ,ScreenUtil.CURVEMODE_EASEOUT, false, 0.2f);
	}

	public void onSelect() {
		// A locked character cannot be saved; the select button is also hidden in that case.
		if(!isSelectable){return;}
		GameObject.Find("Character").GetComponent<Animator>().SetTrigger("keirei");
		PlayerPrefs.SetInt("SelectedCharacter", selected);
		this.goBack();
	}
	public void onLeft() {
		this.setCharacter(selected - 1);
	}
	public void onRight() {
		this.setCharacter(selected+1);
	}

	public GameObject setCharacterModel(int chara) {
		// Indexes follow this array, whose order differs from the field declarations; names and
		// explain below use the same indexes.
		GameObject[] list = {mikasa_obj, christa_obj, elen_obj, levi_obj};
		GameObject old = GameObject.Find("Character");
		// The new model takes over the old "Character" object's position and rotation, then
		// inherits its name so later Find("Character") calls reach it.
		GameObject chara_obj = (GameObject)Instantiate(list[chara], old.transform.position, old.transform.rotation);
		Destroy(old);
		chara_obj.name = "Character";

		if(!this.isSelectable) {
			chara_obj.transform.FindChild("Body").gameObject.GetComponent<SkinnedMeshRenderer>().material = this.disabledMat;
		}
		chara_obj.AddComponent<Chara>();

		return chara_obj;
	}

	public void setCharacter(int chara) {
		// Index 0 is always unlocked; any other index needs a stored value of exactly 100 under
		// "character_" plus the index, e.g. "character_2".
		isSelectable = PlayerPrefs.GetInt("character_"+chara) == 100 || chara == 0;
		// The model is only swapped when the index changes, so Update's call with the current
		// index just refreshes labels and arrows.
		if(this.selected != chara) {
			setCharacterModel(chara);
		}

		this.selected = chara;
		string[] names = {"腕の立つ訓練兵", "金髪碧眼の美少女", "志高き少年", "人類最強の兵士"};
		string[] explain = {
			"訓練兵の中ではひときわ優秀な成績を誇る。\nその優秀さは極めて冷静な性格によるところが大きく、表情を変えることすら滅多にない。",
			"自己犠牲的な心優しい性格の持ち主。\nその美しい容姿と優しい性格から、同期の間では「女神」や「天使」の通称で呼ばれる。",
			"非常に強い正義感と自分を曲げない頑強な意思を併せ持つ少年。\nその一方で、その強く純粋な正義感から直情的になりやすい面もある。",
			"小柄ながらも一人で一個旅団並みの戦力を持つとされる最強の戦士。\n神経質で潔癖な性格に加え、粗暴な言動が目立つ一方で、命を懸けて戦う部下に対しては思慮深い一面も併せ持つ。"
		};
		// With four entries the arrows keep the index within 0 to 3: at 0 only the right arrow
		// shows, at 3 only the left.
		left.SetActive(this.selected - 1 >= 0);
		right.SetActive(this.selected + 1 < explain.Length);
		select.SetActive(isSelectable);
		string unknown_name = "？？？";
		// Entry 0 is empty because index 0 is never locked.
		string[] unknown_explain = {string.Empty,
		"[制限解除条件]\n\n期間限定\nTwitterフォローでキャラプレゼント！\nトップ画面の左メニューからキャンペーンの詳細にジャンプできます。",
		"[制限解除条件]\n\nレベル20以上で解放",
		"[制限解除条件]\n\n全ステージクリアで解放"};
		if(isSelectable) {
			this.l_name.text = names[chara];
			this.l_explain.text = explain[chara];
			light.intensity = 0.89f;
			GameObject.Find("Body").GetComponent<SkinnedMeshRenderer>().material.color = new Color(1,1,1);
		} else {
			this.l_name.text = unknown_name;
			this.l_explain.text = unknown_explain[chara];
			// A locked character is shown unlit, with placeholder name and unlock text.
			light.intensity = 0;
		}
	}
}
