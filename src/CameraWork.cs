/*
 * Follows the static target from 12 behind and 6 above, eases toward that point, adds a fading
 * random shake and looks just above the target. setTempCameraTarget swaps the follow point for a
 * fixed position for a while.
 */
using UnityEngine;

// メインカメラ: プレイヤーの後ろ上から追いかけて見る。揺れと一時的な視点もここ。
public class CameraWork : MonoBehaviour {

	public static MainChara main;
	public static GameObject target;

	private float BACK = 12f;	// 後ろへの距離
	private float HIGH = 6f;	// 上への高さ

	private Vector3 basePos;	// 揺れを足す前の位置
	private float noise;		// 揺れの強さ
	private Vector3 tempPos;
	private float tempEnd = -1;

	void Start () {
		basePos = transform.position;
	}

	void Update () {
		if (target == null) {
			return;
		}
		Vector3 goal = target.transform.position - target.transform.forward * BACK + Vector3.up * HIGH;
		if (Time.time < tempEnd) {
			goal = tempPos;
		}
		// The easing rate is 5 × deltaTime, so at 30 fps a sixth of the gap closes per frame.
		basePos = basePos + (goal - basePos) * Mathf.Min(1f, Time.deltaTime * 5f);

		// 揺れは時間とともに消える
		Vector3 shake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * noise;
		// The shake fades by 2 per second, so a power of 1 dies out after half a second.
		noise = Mathf.Max(0f, noise - Time.deltaTime * 2f);

		transform.position = basePos + shake;
		transform.LookAt(target.transform.position + Vector3.up);
	}

	// 揺れを起こす
	public void createNoise(float power) {
		noise = power;
	}

	// duration 秒の間、position に立って target を見る
	public void setTempCameraTarget(Vector3 position, float duration) {
		tempPos = position;
		tempEnd = Time.time + duration;
	}
}
