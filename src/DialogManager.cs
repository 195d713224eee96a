/*
 * Draws a message with an OK button through immediate-mode GUI on a lazily created shared object.
 * A new call replaces any pending message and callback.
 */
using UnityEngine;

// メッセージと OK ボタンだけのダイアログ
public class DialogManager : MonoBehaviour {

	private static DialogManager instance;
	private string message;
	private System.Action onSubmit;

	// 初めて使うときに作る
	public static DialogManager Instance {
		get {
			if (instance == null) {
				instance = new GameObject("DialogManager").AddComponent<DialogManager>();
			}
			return instance;
		}
	}

	public void ShowSubmitDialog(string message, System.Action onSubmit) {
		this.message = message;
		this.onSubmit = onSubmit;
	}

	void OnGUI() {
		if (message == null) {
			return;
		}
		GUI.depth = -10000;
		GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.8f, Screen.height * 0.1f), message);
		if (GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.5f, Screen.width * 0.2f, Screen.height * 0.08f), "OK")) {
			// The callback is taken and the state cleared before it runs, so the callback can open
			// another dialog without that dialog being wiped.
			System.Action submit = onSubmit;
			message = null;
			onSubmit = null;
			if (submit != null) {
				submit();
			}
		}
	}
}
