using UnityEngine;

public class OpeningManager : MonoBehaviour {
	
	private bool isFade;
	
	// Use this for initialization
	void Start () {
		isFade = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Time.time counts from app start, not scene load; the fade fires once, after 5 s, and
		// lasts 1 s.
		if(Time.time > 5 && ! isFade) {
			Camera.main.GetComponent<CameraFade>().StartFade(Color.white, 1.0f);
			isFade = true;
		}
	}
}
