/*
 * Runs the result screen. It shows this run's time and the local best, registers a clear with the
 * ranking server, and lists up to 50 of the fastest times for the current mission, either from the
 * last seven days or from all time. Network calls run on worker threads through
 * DataBaseAccesser.http2dataSync. Results come back through static volatile fields that Update
 * polls: registarLog clears initializing and sets registeredFlag, and the loaders fill resultRank
 * and set rankingExhibiting. Update then writes the rows into the prebuilt cells on the main
 * thread. The week and all buttons start a new loader thread each time they switch views.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Threading;

public class RankingManager : MonoBehaviour {
	
	GameObject scrollObj;

	GameObject cell;
	GameObject grid;
	float cellSize;
	
	ArrayList rankingCells;
	ArrayList hideParts;

	GameObject back_error;

	public static bool fromTop = false;

	/// <summary>
	/// The order of steps matters here: mode_succeed, id, playerName and highscore must all be set
	/// before the worker thread starts, because registarLog reads them.
	/// </summary>
	void Start () {
		
		showad = false;
		initializing = true;

		// The device identifier is the key that ties ranking rows to this player, both when names
		// are checked and renamed and when rows are replaced.
		id = SystemInfo.deviceUniqueIdentifier;
		playerName = PlayerPrefs.GetString("PlayerName");
		if (GameManager.isGameClear) {
			mode_succeed = true;
		} else {
			mode_succeed = false;
		}
		
		// The threads are only created here; at most one of them is started at the end of Start.
		loadWeekRank_t = new Thread (new ThreadStart (loadWeekRank));

		loadAllRank_t = new Thread (new ThreadStart (loadAllRank));

		registarLog_t = new Thread (new ThreadStart (registarLog));

		rankingCells = new ArrayList ();
			
		cell = GameObject.Find ("Cell01");
		
		cellSize = cell.GetComponent<UISprite>().height;
		
		scrollObj = GameObject.Find("ScrollView01");
		// Places the scroll view so that the first cell's top sits 20 units below the background's
		// top edge. For example, a background of 800 and a cell of 100 give y = 400 - 20 - 50 =
		// 330.
		scrollObj.transform.localPosition = new Vector3 (
			0f,
			GameObject.Find ("BackGround").GetComponent<UISprite> ().height / 2f - 20f - cellSize / 2f,
			0f);
		
		scrollObj.GetComponent<UIGrid>().cellHeight = cellSize;

		int i = 0;
		float px = cell.transform.localPosition.x, py = cell.transform.localPosition.y, pz = cell.transform.localPosition.z;
		// The scene's Cell01 is row 1, and 49 clones, each placed one cellSize lower, make 50
		// rows, which matches the LIMIT 50 in the queries.
		rankingCells.Add(cell);
		for (i = 0; i < 49; i ++) {
			py -= cellSize;
			GameObject clone = Instantiate(cell) as GameObject;
			clone.transform.parent = scrollObj.transform;
			clone.transform.localPosition = new Vector3(px, py, pz);
			GameObject rankNum = clone.transform.FindChild("RankNum").gameObject;
			// Clone i is labelled i + 2 because the original cell already holds rank 1.
			rankNum.GetComponent<UILabel>().text = "" + (i + 2);
			rankingCells.Add(clone);
		}

		// The rows stay hidden until a ranking has been loaded and drawn.
		setCells (false);
		
		GameObject.Find("CurrentScore").GetComponent<UILabel>().text = "" + RankingUtils.getTimeString(RankingUtils.time);
		
		if (PlayerPrefs.GetString("PlayerName") != string.Empty) {
			GameObject.Find("InputField").GetComponent<UIInput>().value = "" + PlayerPrefs.GetString("PlayerName");
			GameObject.Find("InputField").transform.FindChild("InputText").GetComponent<UILabel>().text = "" + PlayerPrefs.GetString("PlayerName");
		} else {
			GameObject.Find("InputField").GetComponent<UIInput>().value = "guest";
			GameObject.Find("InputField").transform.FindChild("InputText").GetComponent<UILabel>().text = "guest";
		}
		// The preference key combines the mode prefix and the mission, for example
		// "HighScore_new_mi_3" for mission 3 in usual mode. A stored value below 0.001, including
		// the default of 0, means there is no best time yet.
		float highScore = PlayerPrefs.GetFloat("HighScore_new_" + 
		                                               (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") + 
		                                               RankingUtils.missionNumber);
		if (!mode_succeed) {
			if(highScore < 0.001f) {
				GameObject.Find("HighScore").GetComponent<UILabel>().text = "--:--";
			} else {
				GameObject.Find("HighScore").GetComponent<UILabel>().text = "" + RankingUtils.getTimeString(highScore);
			}
		} else {
			// A lower time is better, so this run replaces the stored best when it is faster or
			// when no best exists.
			if(highScore > RankingUtils.time || highScore<0.001f) {
				PlayerPrefs.SetFloat("HighScore_new_" + (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") + RankingUtils.missionNumber,
				                     RankingUtils.time);
				GameObject.Find("HighScore").GetComponent<UILabel>().text = "" + RankingUtils.getTimeString(RankingUtils.time);
			}else{
				GameObject.Find("HighScore").GetComponent<UILabel>().text = "" + RankingUtils.getTimeString(highScore);
			}
		}
		
		// Read after the possible update above, so that registarLog submits the new best when this
		// run set one.
		highscore = PlayerPrefs.GetFloat("HighScore_new_" +
		                                           (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") + 
		                                           RankingUtils.missionNumber);
		
		if (!mode_succeed) {
			GameObject.Find("CurrentScore").GetComponent<UILabel>().text = "--:--";
			GameObject.Find("InputField").SetActive(false);
		}

		// On a clear, the worker registers the time and only then lifts initializing. Otherwise
		// the screen is released at once and the weekly list starts loading.
		if (mode_succeed) {
			registarLog_t.Start ();
		} else {
			initializing = false;
			loadWeekRank_t.Start ();
		}
	}

	//------------------------------------------------
	void Update () {
		// Nothing else in Update runs until registarLog, or the non-clear branch of Start, clears
		// this flag.
		if (initializing) {
			print ("initializing!");
			return;
		}

		// While a popup is open the rows are hidden; they are shown again only after the next
		// ranking is drawn.
		if(popManager.popShowing) {
			setCells(false);
		} else {
			if (!showad)
			{
				imobManager.showBannerAd();
				showad = true;
			}
			
			// Fires on the first frame after each 15-second mark. At Time.time 30.01 with
			// deltaTime 0.016, the fraction 0.01 is below deltaTime and it fires; at 30.03 it does
			// not.
			if (((int)Time.time % 15 == 0) && Time.time - (int)Time.time < Time.deltaTime) {
				imobManager.showIntersticial();
				print("showInterStitial");
			}
		}

		// When a popup finishes, rankingViewMode is reset so that rankWeekButton's guard lets the
		// weekly list reload.
		if (!popManager.popShowing && popManager.finishFlag) {
			rankingViewMode = -1;
			popManager.finishFlag = false;
			rankWeekButton();
		}
		
		// Turns the worker's completion signal into a pending draw; the draw itself waits until
		// resultRank is non-null.
		if (registeredFlag) {
			registeredFlag = false;
			rankingExhibiting = true;
		}
		
		if (rankingExhibiting) {
			print ("Exibit!");
		}
		if (rankingExhibiting && resultRank != null) {
			print("hello");
			rankingExhibiting = false;
			int i = 0;
			// Each row is a comma-separated record. Field 0 is shown as the name and field 1 is
			// parsed as a time in seconds.
			foreach (string str in resultRank) {
				string[] records = str.Split(',');
				
				GameObject rankNum = (rankingCells[i] as GameObject).transform.FindChild("RankNum").gameObject;
				rankNum.GetComponent<UILabel>().text = "" + (i + 1);
				
				GameObject rankName = (rankingCells[i] as GameObject).transform.FindChild("RankName").gameObject;
				rankName.GetComponent<UILabel>().text = "" + records[0];
				
				string _time = RankingUtils.getTimeString(float.Parse(records[1]));
				
				GameObject rankScore = (rankingCells[i] as GameObject).transform.FindChild("RankScore").gameObject;
				rankScore.GetComponent<UILabel>().text = "" + _time;
				i++;
			}

			// Rows beyond the returned count are blanked, so a shorter list does not leave stale
			// entries from the previous view.
			for(int j = i; j < 50; j ++) {
				GameObject rankNum = (rankingCells[j] as GameObject).transform.FindChild("RankNum").gameObject;
				rankNum.GetComponent<UILabel>().text = "--";
				
				GameObject rankName = (rankingCells[j] as GameObject).transform.FindChild("RankName").gameObject;
				rankName.GetComponent<UILabel>().text = "--";
				
				GameObject rankScore = (rankingCells[j] as GameObject).transform.FindChild("RankScore").gameObject;
				rankScore.GetComponent<UILabel>().text = "--";
			}

			if(!popManager.popShowing) {
				setCells(true);
			}

			//IDLEに戻す
			if (loadWeekRank_t.IsAlive) {
				
				// A Thread cannot be started twice, so a new, unstarted one replaces whichever
				// loader was still alive.
				loadWeekRank_t.Abort ();
				
				loadWeekRank_t = new Thread (new ThreadStart (loadWeekRank));
				
			} else if (loadAllRank_t.IsAlive) {
				
				loadAllRank_t.Abort ();
				
				loadAllRank_t = new Thread (new ThreadStart (loadAllRank));
			}
		}
	}
	
	void rankWeekButton() {
		// Returns at once when the weekly view is already selected; callers set rankingViewMode to
		// -1 to force a reload.
		if(rankingViewMode == MODE_WEEK) {
			return;
		}
		rankingViewMode = MODE_WEEK;
		GameObject.Find ("rank_week").GetComponent<UISprite>().spriteName = "weekly_red";
		GameObject.Find ("rank_all").GetComponent<UISprite>().spriteName = "all";
		
		setCells (false);
		
		// A new Thread is built each time because the previous one cannot be restarted.
		loadWeekRank_t = new Thread (new ThreadStart (loadWeekRank));
		
		loadWeekRank_t.Start ();
	}
	
	void rankAllButton() {
		if(rankingViewMode == MODE_ALL) {
			return;
		}
		rankingViewMode = MODE_ALL;
		GameObject.Find ("rank_week").GetComponent<UISprite>().spriteName = "weekly";
		GameObject.Find ("rank_all").GetComponent<UISprite>().spriteName = "all_red";
		
		setCells (false);
		
		loadAllRank_t = new Thread (new ThreadStart (loadAllRank));
		
		loadAllRank_t.Start ();
	}
	
	
	
	void loadWeekRank () {
		System.DateTime dt = System.DateTime.Now;
		// The cutoff is seven days before the device's local clock, in the same format registarLog
		// uses when it stores the date.
		dt = dt.AddDays (-7);
		print (dt.ToString ("yyyy/MM/dd HH:mm:ss"));

		connecting = true;
		// The mission key is the prefix plus "new_" plus the number, for example "mi_new_3". Rows
		// are ordered by ascending time, so the fastest comes first.
		string[] result = DataBaseAccesser.http2dataSync ("SELECT * FROM `melvolor_ranking`.`TOBATSURANK` WHERE date > '" + 
		                                                  dt.ToString("yyyy/MM/dd HH:mm:ss") + 
		                                                  "' and mission = '" + 
		                                                  (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") + 
		                                                  "new_" + 
		                                                  RankingUtils.missionNumber + 
		                                                  "' ORDER BY time asc LIMIT 50");
		connecting = false;
		// A null (error) result leaves the previous list and the flags untouched, so nothing is
		// redrawn.
		if (result != null) {
			resultRank =  result;
			rankingExhibiting=true;
		}
	}
	//--- All ----------------------
	void loadAllRank () {
		
		connecting = true;
		string[] result = DataBaseAccesser.http2dataSync ("SELECT * FROM `melvolor_ranking`.`TOBATSURANK` WHERE mission = '" + 
		                                                  (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") +
		                                                  "new_" + 
		                                                  RankingUtils.missionNumber + 
		                                                  "' ORDER BY time asc LIMIT 50");
		// Logs only the first row, or an empty string when the reply is null or empty.
		print ("kekka : " + (result != null && result.Length > 0 ? result[0] : string.Empty));
		connecting = false;
		if (result != null) {
			resultRank =  result;
			rankingExhibiting=true;
		}
	}
	
	//--------------------------------------
	void registarLog () {
		if(mode_succeed) {
			Debug.Log("mode_succeed");
			string _playerName;
			if(playerName != string.Empty) {
				_playerName = playerName;
			} else {
				_playerName = "guest";
			}
			// This case is only logged; the insert below still runs with the stored best.
			if(highscore < 0.01f) {
				print("ERROR!");
			}
			// Every clear is appended to the log table with this run's time rather than the best
			// time.
			DataBaseAccesser.http2dataSync ("INSERT INTO `melvolor_ranking`.`TOBATSU1` (`name`, `time`, `id`, `date`, `mission`) VALUES ('" +
			                                                 	  escapeSql(_playerName) + "', '" +
				                                                  RankingUtils.time.ToString ("F4") + "', '" +
				                                                  escapeSql(id) + "', '" + 
				                                                  DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "', '" + 
			                                                	  (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") +
			                                                      "new_" +
				                                                  RankingUtils.missionNumber + "')");

			// Deleting this device's row for the mission before inserting again leaves one ranking
			// row per id and mission on this path, holding the best time to four decimal places.
			DataBaseAccesser.http2dataSync ("DELETE FROM `melvolor_ranking`.`TOBATSURANK` WHERE id = '" +
			                                                                           escapeSql(id) + "' and mission = '" + 
			                                                    (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") +
			                                                    "new_" +
				                                                RankingUtils.missionNumber + "'");
			DataBaseAccesser.http2dataSync ("INSERT INTO `melvolor_ranking`.`TOBATSURANK` (`name`, `time`, `id`, `date`, `mission`) VALUES ('" +
			                                    escapeSql(_playerName) + "', '" +
				highscore.ToString("F4") + "', '" +
				escapeSql(id) + "', '" + 
				                                    DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "', '" + 
			                                    (RankingUtils.mode != RankingUtils.MODE_USUAL ? "sp_" : "mi_") +
				"new_" +
				RankingUtils.missionNumber + "')");
			// Signals Update to show the ranking. initializing is cleared below on every path,
			// whether the run was a clear or not.
			registeredFlag = true;
			Debug.Log("regi_end");
		}
		initializing = false;
	}
	
	void topButton() {
		imobManager.hideAd();
		// Resets the shared run data before the menu scene loads.
		RankingUtils.init ();
		Application.LoadLevel("menu");
	}
	
	void retryButton() {
		imobManager.hideAd();
		tipsView.showTips(true);
		// Uses the saved mode and mission number to decide which game the retry starts, before the
		// game state is reset.
		if (RankingUtils.mode == RankingUtils.MODE_USUAL) {
			TargetGameManager.isTargetGame = false;
			GameManager.MissionCode = RankingUtils.missionNumber;
		}else{			
			TargetGameManager.isTargetGame = true;
			TargetGameManager.gameNumber = RankingUtils.missionNumber;
		}
		GameManager.resetTheGame ();
		RankingUtils.init ();
		Application.LoadLevel("main");
	}
	
	void submitButton() {
		string name = GameObject.Find ("InputText").GetComponent<UILabel> ().text;
		// A name longer than 7 characters is rejected with a dialog, and nothing is saved.
		if (name.Length > 7) {
			DialogManager.Instance.ShowSubmitDialog ("七文字以下で入力してください。", null);
			return;
		}

		if (!name.Equals ("guest")) {
			// Runs synchronously on the calling thread, so the frame waits for the reply. "guest"
			// skips this check, so several devices can share it.
			string[] existResult = DataBaseAccesser.http2dataSync ("SELECT id FROM `melvolor_ranking`.`TOBATSURANK` WHERE name = '" + escapeSql(name) + "'");
			if (existResult != null) {
				foreach(string result in existResult) {
					// Each reply row is compared whole against this device's id, and any other id
					// already using the name blocks it. A null (error) reply skips the check
					// entirely.
					if (result != id) {
						DialogManager.Instance.ShowSubmitDialog ("既に使用されている名前です。", null);
						return;
					}
				}
			}
		}
		PlayerPrefs.SetString ("PlayerName", name);
		// Renames every ranking row for this device, across all missions, and then forces the
		// weekly view to reload.
		DataBaseAccesser.http2dataSync ("UPDATE `melvolor_ranking`.`TOBATSURANK` SET name = '" + escapeSql(name) + "' WHERE id = '" + escapeSql(id) + "'");
		rankingViewMode = -1;
		rankWeekButton ();
		return;
	}
	
	void setCells(bool show) {
		foreach (GameObject obj in rankingCells) {
			obj.SetActive(show);
		}
		
	}

	/// <summary>
	/// Doubles backslashes first and then single quotes, so O'Neil becomes O''Neil. A null value is
	/// returned unchanged.
	/// </summary>
	static string escapeSql(string value) {
		if (value == null) {
			return value;
		}
		return value.Replace ("\\", "\\\\").Replace ("'", "''");
	}

	//action
	Thread loadWeekRank_t;
	Thread loadAllRank_t;
	Thread registarName_t;
	Thread registarLog_t;
	
	//result Data
	string[] resultWeekRank;
	string[] resultAllRank;
	/// <summary>
	/// Written by the loader threads and read by Update; it is volatile so the main thread sees the
	/// new array.
	/// </summary>
	volatile string[] resultRank;
	
	string id;
	string playerName;
	bool showad = false;

	public static int MODE_WEEK = 1;
	public static int MODE_ALL = 2;
	/// <summary>
	/// Static, so the last selected view persists beyond this screen; -1 means no view is selected
	/// and forces the next button press to load.
	/// </summary>
	public static int rankingViewMode = MODE_WEEK;
	public static bool mode_succeed = false;
	/// <summary>
	/// These volatile flags are the handshake between the worker threads and Update.
	/// </summary>
	private static volatile bool rankingExhibiting = false;
	private static bool connecting = false;
	private static volatile bool registeredFlag = false;
	private static volatile bool initializing = true;

	private static float highscore;
}
