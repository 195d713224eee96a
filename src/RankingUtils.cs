/*
 * Holds the current run's mode, mission and time as static state shared between scenes, and
 * formats a time in seconds as m:ss.s.
 */
using UnityEngine;

public class RankingUtils {
	/// <summary>
	/// Has no initializer, so MODE_USUAL is 0, and any mode other than 0 selects the "sp_" keys
	/// elsewhere.
	/// </summary>
	public static int MODE_USUAL;
	public static int MODE_SPECIAL = 1;
	public static int mode;
	public static int missionNumber = 1;
	public static float time = 10000;
	public static int titan_standard = 2;
	public static int titan_odds = 0;
	public static int rings = 0;
	public static float highscore;

	public static void init() {
		missionNumber = 0;
		time = 10000;
		titan_standard = 0;
		titan_odds = 0;
		rings = 0;
	}

	public static string getTimeString(float time) {
		string str;
		// Rounds to tenths first. 75.26 becomes 75.3, t = 75, giving "1:15.3"; 65.04 gives
		// "1:05.0" through the zero-padding branch.
		time = (float)System.Math.Round(time, 1);
		int t = (int)time;
		if(t % 60 < 10) {
			str = "" + t/60 + ":0" + (time - t/60*60).ToString ("F1");
		} else {
			str = "" + t/60 + ":" + (time - t/60*60).ToString ("F1");
		}
		return str;
	}
}
