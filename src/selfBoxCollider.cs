/*
 * A static slot holding the player's MainChara for any script to read.
 */
using UnityEngine;

// GameManager がプレイヤーを渡す
public class selfBoxCollider : MonoBehaviour {

	public static MainChara player;
}
