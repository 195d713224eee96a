/*
 * Spins the object each frame at axis times rate degrees per second, in local space.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	
	public Vector3 axis;
	public float rate;
	void Update ()
	{
		transform.Rotate(axis * Time.deltaTime * rate);
	}
}
