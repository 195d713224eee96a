/*
 * moveUI sets up a fresh mover with its anchor, offset, curve and delayed start; Update then adds
 * each frame's share of the offset and destroys the mover when finished.
 */
using UnityEngine;

// UIAnchor の relativeOffset を時間をかけて動かす。Appear.moveUI と同じく、呼ぶたびに動かし役のオブジェクトを作る。
public class ScreenUtil : MonoBehaviour {

	public static int CURVEMODE_EASEIN = 1;
	public static int CURVEMODE_EASEOUT = 2;

	UIAnchor target;
	Vector2 offset;
	int curveMode;
	float startTime;
	float interval;
	float done;	// これまでに足した割合 (0..1)

	void Update () {
		//開始時刻になるまでreturn
		if (Time.time < startTime) {
			return;
		}
		float p = Mathf.Min(1f, (Time.time - startTime) / interval);
		// Any mode but ease-in eases out; at p = 0.5 ease-in gives 0.25 and ease-out 0.75, and
		// both reach 1 at the end, so exactly offset is added in total.
		float c = (curveMode == CURVEMODE_EASEIN) ? p * p : 1 - (1 - p) * (1 - p);
		// 相対移動: 前フレームからの差分だけ足す
		target.relativeOffset = target.relativeOffset + offset * (c - done);
		done = c;
		if (p >= 1) {
			Destroy(this.gameObject);
		}
	}

	// b はどの呼び出しでも false
	public static void moveUI(GameObject target, Vector2 offset, float interval, int curveMode, bool b, float delay) {
		GameObject Mover = new GameObject("ScreenUtil");
		ScreenUtil mover = Mover.AddComponent<ScreenUtil>();
		mover.target = target.GetComponent<UIAnchor>();
		mover.offset = offset;
		mover.curveMode = curveMode;
		mover.startTime = Time.time + delay;
		mover.interval = interval;
	}
}
