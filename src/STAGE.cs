/*
 * A static slot holding the player object for any script to read.
 */
using UnityEngine;

// GameManager がプレイヤーを渡す
public class STAGE : MonoBehaviour {

	public static GameObject player;
}
