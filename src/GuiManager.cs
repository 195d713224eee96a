/*
 * Measures how far the current pointer or touch lies from the player's stored prevPoint, which
 * input code can read through the static chara and isDoubleTouching fields.
 */
using UnityEngine;

public class GuiManager : MonoBehaviour {
    public static bool isDoubleTouching;
	public static MainChara chara;
	static float prevDistance;


	// Use this for initialization
	void Start () {
		// getDistance dereferences chara, so a GameObject named player carrying MainChara must
		// exist and this Start must run before any call.
		chara = GameObject.Find ("player").GetComponent<MainChara>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static float getDistance(){
		if (Input.touchCount == 0) {
			return Vector2.Distance(Input.mousePosition, chara.prevPoint);
		}else if (ManuplaterManager.cameraMode == ManuplaterManager.CAMERA_AUTO) {
			// With two or more touches, prevPoint is overwritten with touch 0, so the result
			// becomes the spread between the first and last finger.
			if(Input.touchCount > 1){
				chara.prevPoint = Input.GetTouch(0).position;
			}
			return Vector2.Distance(Input.GetTouch(Input.touchCount-1).position, chara.prevPoint);
		}else{
			return Vector2.Distance(Input.mousePosition, chara.prevPoint);
		}
	}
}
