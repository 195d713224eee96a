/*
 * On Start, stores this window and its backdrop in static fields and hides both, so back must
 * already be assigned.
 */
using UnityEngine;

// レビューのお願いウィンドウ。ミッション4の初回タップで表示される。
public class ReviewWindow : MonoBehaviour {

	public static GameObject reviewObject;
	public static GameObject reviewObject_back;
	public GameObject back;

	void Start () {
		reviewObject = this.gameObject;
		reviewObject_back = back;
		reviewObject.SetActive(false);
		reviewObject_back.SetActive(false);
	}
}
