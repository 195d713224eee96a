/*
 * Animates a position and a colour from a start pair to an end pair over an interval after a
 * delay. The caller must call Update each frame and then read position and color; an exit fade can
 * run a callback once at its end.
 */
using UnityEngine;

// 位置と色を時間で補間する (ミッションのタイル用)
public class RigidVector {

	public Vector3 position;
	public Color color;

	Vector3 fromPos, toPos;
	Color fromColor, toColor;
	float startTime;
	float interval;
	bool easeIn;
	System.Action onEnd;

	// 登場: position-direction から position へ、alpha 0 から color.a へ (ease-out)
	public void EaseOutFade(Vector3 position, Color color, Vector3 direction, float interval, float delay) {
		set(position - direction, position, new Color(color.r, color.g, color.b, 0), color, interval, delay);
		easeIn = false;
		onEnd = null;
	}

	// 退場: position から position+direction へ、alpha を 0 へ (ease-in)、終わったら onEnd
	public void EaseInFade(Vector3 position, Color color, Vector3 direction, float interval, float delay, System.Action onEnd) {
		set(position, position + direction, color, new Color(color.r, color.g, color.b, 0), interval, delay);
		easeIn = true;
		this.onEnd = onEnd;
	}

	void set(Vector3 p0, Vector3 p1, Color c0, Color c1, float interval, float delay) {
		fromPos = p0;
		toPos = p1;
		fromColor = c0;
		toColor = c1;
		this.interval = interval;
		startTime = Time.time + delay;
	}

	public void Update() {
		// 遅延中は開始値のまま
		float t = Mathf.Max(0f, Mathf.Min(1f, (Time.time - startTime) / interval));
		// Ease-in squares t and ease-out mirrors that curve; for example, t = 0.5 gives 0.25 with
		// ease-in and 0.75 with ease-out.
		float e = easeIn ? t * t : 1 - (1 - t) * (1 - t);
		position = fromPos + (toPos - fromPos) * e;
		color = new Color(fromColor.r + (toColor.r - fromColor.r) * e,
		                  fromColor.g + (toColor.g - fromColor.g) * e,
		                  fromColor.b + (toColor.b - fromColor.b) * e,
		                  fromColor.a + (toColor.a - fromColor.a) * e);
		// EaseOutFade clears onEnd, so only an exit fade calls back.
		if (t >= 1 && onEnd != null) {
			System.Action end = onEnd;
			onEnd = null;	// 一度だけ
			end();
		}
	}
}
