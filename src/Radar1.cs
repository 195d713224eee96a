/*
 * Points a radar object from the player toward the nearest live target and labels it with the
 * distance. Start finds the scene objects, caches a reduced scale, and clones the radar for a
 * second layer when the Quality preference is 0. Update does nothing until the static start flag
 * is set. After that, each frame it re-anchors the radar at the player and picks the nearest
 * object under d_max from either the kyojin list or the target-game list. It then aims the radar,
 * clone and text at that object, or hides them all if there is none.
 */
using UnityEngine;
using System.Collections;

public class Radar1 : MonoBehaviour {
	GameObject radar;
	GameObject radarText;
	GameObject neaestkyojin;
	Vector3 radarScale;
	public static MainChara player = null;
	public static bool start = false;
	GameObject radarclone;
	bool highQuality = false;
	// Use this for initialization
	void Start () {
		radar = GameObject.Find ("Radar1");
		radarText = GameObject.Find ("Radar1text");
		// Computed once from the original scale, so applying it again every frame in Update does
		// not shrink the radar any further.
		radarScale = new Vector3 (
			radar.transform.localScale.x * 0.77f, 
			radar.transform.localScale.y * 0.77f, 
			radar.transform.localScale.z * 0.77f);
		if (PlayerPrefs.GetInt ("Quality") == 0) {
			highQuality = true;
			radarclone = Instantiate (radar) as GameObject;
		}
	}

	float d_max = 1000f;
	// Update is called once per frame
	void Update () {
		ArrayList targetList = Kyojin.kyojins;
		if (TargetGameManager.isTargetGame) {
			targetList = TargetGameManager.targets;
		}
		if (start) {
			if (player == null) {
				// The player is looked up by name once and then kept in a static field, so it
				// persists across instances.
				player = GameObject.Find("player").GetComponent<MainChara>();
			}
			radar.transform.localScale = radarScale;
			radar.transform.localPosition = new Vector3(
				player.transform.localPosition.x,
				player.transform.localPosition.y + 0.1f,
				player.transform.localPosition.z);
			if (highQuality) {
				radarclone.transform.localScale = radarScale;
				radarclone.transform.localPosition = new Vector3(
					player.transform.localPosition.x,
					player.transform.localPosition.y + 0.13f,
					player.transform.localPosition.z);
			}
			
			neaestkyojin = null;
			
			if (targetList != null) {
				foreach(GameObject o in targetList) {
					if (Vector3.Distance(o.transform.position, player.transform.position) < d_max) {
						// Outside target games every entry must carry a Kyojin component; entries
						// marked killed are skipped.
						if (!TargetGameManager.isTargetGame && o.GetComponent<Kyojin>().isKilled) {
							continue;
						}
						if (neaestkyojin == null) {
							neaestkyojin = o;
						}else if (Vector3.Distance(neaestkyojin.transform.position, player.transform.position) 
						    > Vector3.Distance(o.transform.position, player.transform.position)) {
							neaestkyojin = o;
						}
					}
				}
			} else {
				return;
			}
			
			
			if (neaestkyojin != null) {
				radar.renderer.enabled = true;
				radarText.renderer.enabled = true;
				radar.transform.LookAt(neaestkyojin.transform.position);
				// LookAt can tilt the object, so only the yaw is kept and it is turned by 180
				// degrees.
				radar.transform.rotation = Quaternion.Euler(0, radar.transform.localEulerAngles.y - 180f, 0);
				if (highQuality) {
					radarclone.renderer.enabled = true;
					radarclone.transform.LookAt(neaestkyojin.transform.position);
					radarclone.transform.rotation = Quaternion.Euler(0, radarclone.transform.localEulerAngles.y - 180f, 0);
				}
				radarText.transform.position = new Vector3(
					player.transform.position.x,
					player.transform.position.y + 0.2f,
					player.transform.position.z);
				// The label is angled 5 degrees off the radar's heading and then pushed 4 units
				// along its own forward direction.
				radarText.transform.rotation = Quaternion.Euler(0, radar.transform.localEulerAngles.y - 175f, 0);
				radarText.transform.position += radarText.transform.forward * 4f;
				// The distance is divided by 1.5 and truncated, so 300 units shows as "200m".
				radarText.GetComponent<TextMesh>().text = (int)(Vector3.Distance(
					neaestkyojin.transform.position, player.transform.position) / 1.5f) + "m";
			} else {
				radar.renderer.enabled = false;
				if (highQuality) {
					radarclone.renderer.enabled = false;
				}
				radarText.renderer.enabled = false;
			}
		} else {
			return;
		}
	}
}
