/*
 * Fades a UISprite and/or UILabel in or out by driving its alpha from a separate GameObject that
 * is created for the purpose. moveUI creates that helper, captures the target's components and
 * fixes a start and end time. Update then holds the starting alpha until the start time, ramps it
 * linearly, and destroys the helper (not the target) once the ramp ends. stateEquals is a separate
 * helper for Animator layer 0.
 */
using UnityEngine;

public class Appear : MonoBehaviour {

	int mode;
	public static int IN = 1;
	public static int OUT = 2;
	GameObject TargetObj;
	UISprite TargetSprite;
	UILabel TargetLabel;
	float endTime;
	float interval;
	float startTime;
	// Use this for initialization
	public void Start () {
	}
	// Update is called once per frame
	public void Update () {
		//開始時刻になるまでreturn
		if (Time.time < startTime) {

			// Until the delay expires, alpha is pinned to the starting value (0 for IN, 1 for
			// OUT), so the target is not seen at the wrong opacity before the fade begins.
			if (mode == IN) {
				if (TargetSprite != null) {
					TargetSprite.alpha = 0f;
				}
				if (TargetLabel != null) {
					TargetLabel.alpha = 0f;
				}
			} else if (mode == OUT) {
				if (TargetSprite != null) {
					TargetSprite.alpha = 1f;
				}
				if (TargetLabel != null) {
					TargetLabel.alpha = 1f;
				}
			}
			return;
		}

		// Progress fraction. For example, with delay 0.5 and interval 2, at 1.5 s after moveUI
		// this gives (1.5 - 0.5) / 2 = 0.5.
		float p = (Time.time - startTime) / (endTime - startTime);
		
		if (mode == IN) {
			if (TargetSprite != null) {
				TargetSprite.alpha = p;
			}
			if (TargetLabel != null) {
				TargetLabel.alpha = p;
			}
		} else if (mode == OUT) {
			if (TargetSprite != null) {
				TargetSprite.alpha = 1 - p;
			}
			if (TargetLabel != null) {
				TargetLabel.alpha = 1 - p;
			}
		}
		// On the frame where p first exceeds 1, the alpha above has already been written just past
		// its range, and then the helper removes itself.
		if (p > 1) {
			Destroy (this.gameObject);
		}
	}
	
	public static void moveUI(GameObject target, float interval, float delay, int moveMode) {
		//オブジェクト作成
		GameObject Mover = new GameObject();
		//コンポーネント追加
		Appear mover = Mover.AddComponent<Appear>();
		
		mover.TargetSprite = target.GetComponent<UISprite>();
		mover.TargetLabel = target.GetComponent<UILabel>();

		//色々設定
		mover.startTime = Time.time + delay;
		mover.endTime = mover.startTime + interval;
		mover.interval = interval;
		mover.mode = moveMode;
	}
	
	//animator.CurrentAnimatorIsName の郡
	public static bool stateEquals(Animator anim, string name){
		// Prefixes "Base Layer." so that callers pass only the state name, and checks only layer
		// 0.
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer."+name)){
			return true;
		} else {
			return false;
		}
	}
}
