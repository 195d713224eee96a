using UnityEngine;

public class Question : MonoBehaviour {
	private float endTime;
	// Use this for initialization
	void Start () {
		// The object removes itself five seconds after Start.
		endTime = Time.time + 5f;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time > endTime) {
			Destroy (this.gameObject);
		}
	}
}
