using UnityEngine;

/// <summary>
/// This component does nothing, since Start and Update are empty.
/// </summary>
public class SubBackGround : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
