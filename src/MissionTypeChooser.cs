using UnityEngine;

/// <summary>
/// Has no fields; Start and Update run with empty bodies.
/// </summary>
public class MissionTypeChooser : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
