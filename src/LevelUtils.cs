/*
 * Builds a table of 100 thresholds from a piecewise formula and maps a value onto the level whose
 * range contains it. setLevel must run before getRank or getMinMax, because both scan the shared
 * static list for levels[i] <= value < levels[i+1].
 */
using UnityEngine;
using System.Collections;

public class LevelUtils : MonoBehaviour {

	public static ArrayList levels;

	public static bool upTo20Lv = false;

	public static void setLevel(double scale, double offset){
		LevelUtils.levels = new ArrayList();
		for (var i = 1; i <= 100; i++) {

			double y ;
			if (i >= 50) {
				y = System.Math.Pow (1.0548, i) * 49270;
			} else if (i % 3 == 0) {
				// Below level 50 the curve alternates on i % 3. For example, i=2 gives
				// (16+220-56)/9 = 20 and i=3 gives (81+513)/9 = 66, before scale and offset are
				// applied.
				y = (System.Math.Pow (i, 4) + 57 * System.Math.Pow (i, 2)) / 9;
			} else {
				y = (System.Math.Pow (i, 4) + 55 * System.Math.Pow (i, 2) - 56) / 9;
			}

			// Level 1 skips the offset, so its raw value of 0 stays at 0 × scale.
			if (i == 1){
				LevelUtils.levels.Add((int)(y*scale));
			}else{
				LevelUtils.levels.Add((int)(y*scale+offset));
			}
		}
	}

	public static void showLevel(){
		for (int i = 0; i < 100; i ++) {
			Debug.Log("level" + (i+1) + " : " + LevelUtils.levels[i]);
		}
	}

	public static int getRank(int value){
		int i = 0;
		for (i = 0; i < LevelUtils.levels.Count - 1; i ++) {
			if ((int)LevelUtils.levels[i]<=value && value < (int)LevelUtils.levels[i+1]){
				return i + 1; 
			}
		}
		// Any value that matches no range, including values at or beyond the last threshold, falls
		// through to 99.
		return 99;
	}

	public static int getMinMax(int value, int mode){
		int i = 0;
		for (i = 0; i < LevelUtils.levels.Count - 1; i ++) {
			if ((int)LevelUtils.levels[i]<=value && value < (int)LevelUtils.levels[i+1]){
				if(mode == 0) {
					return (int)LevelUtils.levels[i];
				}else if(mode == 1){
					// mode 0 returns the range's lower threshold and mode 1 returns the last value
					// before the next threshold. Any other mode, or no matching range, gives -1.
					return (int)LevelUtils.levels[i+1] - 1;
				}
			}
		}
		return -1;
	}
}
