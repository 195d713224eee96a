/*
 * Holds the anchor and rope state that AnchorScript writes when an anchor lands, and each frame
 * draws the rope as one segment from the object named player to nowAnchor.
 */
using UnityEngine;
using System.Collections;

// アンカーとロープの状態。ロープはプレイヤーから今のアンカーまで LineRenderer で描く。
public class AnchorRenderer : MonoBehaviour {

	public bool isAnchoring;		// 射出中
	public bool isStop;				// アンカーが刺さっている
	public bool isAnchoredToKyojin;
	public bool isAnchoredToNeck;
	public bool isAimPointEnabled;
	public GameObject AnchoredKyojin;
	public GameObject nowAnchor;
	public ArrayList anchors = new ArrayList();

	private LineRenderer line;

	void Start () {
		line = GetComponent<LineRenderer>();
	}

	void Update () {
		GameObject player = GameObject.Find("player");
		// Without a current anchor or a player the line gets zero vertices, so no rope shows.
		if (nowAnchor != null && player != null) {
			line.SetVertexCount(2);
			line.SetPosition(0, player.transform.position);
			line.SetPosition(1, nowAnchor.transform.position);
		} else {
			line.SetVertexCount(0);
		}
	}

	// アンカーを全部消す (isStop は MainChara が戻す)
	public void removeAll() {
		foreach (GameObject a in anchors) {
			AnchorScript s = a.GetComponent<AnchorScript>();
			// raserDist は次の射出で既に消えていることがある
			if (s != null && s.raserDist != null) Destroy(s.raserDist);
			Destroy(a);
		}
		// Clearing the list after the loop stops a later call from destroying the same objects
		// again.
		anchors.Clear();
		nowAnchor = null;
		AnchoredKyojin = null;
		isAnchoredToKyojin = false;
		isAnchoredToNeck = false;
	}
}
