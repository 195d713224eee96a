using UnityEngine;

// メニューのキャラクターモデルに付ける目印
public class Chara : MonoBehaviour {
}
