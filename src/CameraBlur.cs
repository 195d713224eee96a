/*
 * Eases the menu camera's position and facing toward whichever marker was chosen last; until one
 * is chosen it stays put.
 */
using UnityEngine;

// メニューのカメラを二つの位置の間で動かす (ぼかし自体は描画なので無し)
public class CameraBlur : MonoBehaviour {

	public Transform firstPos;
	public Transform secondPos;
	private Transform goal;

	void Update () {
		if (goal == null) {
			return;
		}
		// At 30 fps k is 0.1, so a tenth of the remaining gap closes each frame.
		float k = Mathf.Min(1f, Time.deltaTime * 3f);
		transform.position = transform.position + (goal.position - transform.position) * k;
		transform.forward = transform.forward + (goal.forward - transform.forward) * k;
	}

	public void goFirstPos() {
		goal = firstPos;
	}

	public void goSecondPos() {
		goal = secondPos;
	}
}
