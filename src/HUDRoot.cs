/*
 * Stores its own GameObject in a static field on Awake, so other scripts can parent HUD labels
 * under it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake () { go = gameObject; }
}
