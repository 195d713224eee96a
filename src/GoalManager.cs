/*
 * Holds one goal rectangle on the XZ plane, set per mission by GameManager, and tests whether an
 * object lies strictly inside it; while disabled, nothing is inside.
 */
using UnityEngine;

public class GoalManager : MonoBehaviour {
	public static bool goalEnabled;
	private static Vector2 originXZ;
	private static Vector2 endXZ;

	void Start () {
	
	}
	

	void Update () {
	
	}

	public static void setGoalPos(bool enabled, Vector2 i_originXZ, Vector2 i_endXZ){
		originXZ = i_originXZ;
		endXZ = i_endXZ;
		goalEnabled = enabled;
	}

	/// <summary>
	/// Bounds are exclusive, and the y fields hold z limits; e.g. mission 10 contains x 500, z 800.
	/// </summary>
	public static bool isInGoal(GameObject kyojin){
		if(goalEnabled){
			if(kyojin.transform.position.x > originXZ.x){
				if(kyojin.transform.position.x < endXZ.x){
					if(kyojin.transform.position.z > originXZ.y){
						if(kyojin.transform.position.z < endXZ.y){
							return true;
						}
					}
				}
			}
		}
		return false;
	}
}
