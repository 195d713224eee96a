/*
 * Flies a fired anchor from raserOrigin to raserDist at a fixed speed and then pins it there. On
 * arrival it records, once, what was hit in the AnchorRenderer and notifies the player's
 * MainChara.
 */
using UnityEngine;

// 撃ったアンカー: raserOrigin から raserDist へ一定の速さで飛び、着いたらそこに留まる
public class AnchorScript : MonoBehaviour {

	public GameObject raserDist;	// 目標 (当たった物の子なので一緒に動く)
	public Vector3 raserOrigin;

	private float SPEED = 200f;
	private float startTime;
	private bool arrived = false;

	void Start () {
		startTime = Time.time;
	}

	void Update () {
		// 次のアンカーを撃つと前の raserDist は消される
		if (raserDist == null) {
			return;
		}
		Vector3 dist = raserDist.transform.position;
		// This is the distance flown so far: at 200 per second, a target 50 away is reached after
		// 0.25 s.
		float s = (Time.time - startTime) * SPEED;
		if (!arrived && s < Vector3.Distance(raserOrigin, dist)) {
			transform.position = raserOrigin + Vector3.Normalize(dist - raserOrigin) * s;
			return;
		}
		transform.position = dist;
		if (arrived) {
			return;
		}
		arrived = true;

		AnchorRenderer render = GameObject.Find("AnchorRenderer").GetComponent<AnchorRenderer>();
		// raserDist must have a parent, which is the object hit; a NeckPoint is mapped to its
		// titan.
		GameObject hit = raserDist.transform.parent.gameObject;
		render.isStop = true;
		render.isAnchoredToNeck = hit.name.Equals("NeckPoint");
		if (render.isAnchoredToNeck) {
			render.AnchoredKyojin = Kyojin.getKyojinFromNeck(hit);
		} else if (hit.name.StartsWith("kyojin")) {
			render.AnchoredKyojin = hit;
		} else {
			render.AnchoredKyojin = null;
		}
		render.isAnchoredToKyojin = render.AnchoredKyojin != null;
		// 着いたら地面を引かれる間は火花が出せる (速さ 5 未満で MainChara が消す)
		MainChara.isSparkinable = true;

		// The direction passed points from the anchor back toward the place it was fired from.
		GameObject.Find("player").GetComponent<MainChara>().anchorAchieved(Vector3.Normalize(raserOrigin - dist));
	}
}
