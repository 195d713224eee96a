using UnityEngine;

/// <summary>
/// Unity calls these derived methods, so the StandardAI logic runs only through the explicit base
/// calls.
/// </summary>
public class NewKyojinBehavior : StandardAI {

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
