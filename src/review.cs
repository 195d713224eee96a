/*
 * Tapping this review button plays a sound, opens a store page and hides the shared review window
 * objects. Each frame the texture is kept at half the screen width with its stored aspect, and it
 * follows a RigidVector if one is assigned.
 */
using UnityEngine;

public class review : MonoBehaviour {

		public float asp;
		public RigidVector vec;
		public GUITexture texture;
	public bool isGone;
		// Use this for initialization
		void Start () {
		isGone = false;
				texture = GetComponent<GUITexture>();
				asp = guiTexture.pixelInset.height / guiTexture.pixelInset.width;
		}
		
		// Update is called once per frame
		void Update () {
				guiTexture.pixelInset = new Rect (0, 0, Screen.width*0.5f,Screen.width * asp * 0.5f);
				if (vec != null) {
						vec.Update();
						this.transform.position = vec.position;
						texture.color = vec.color;
				}
		}

		void OnMouseDown () {
		if ( isGone ) return;
		GameObject.Find ("SEManager").GetComponent<AudioSource>().Play();
				showReview ();

		}
	public static void showReview () {
				string url = "https://play.google.com/store/apps/details?id=com.example.game";
				Application.OpenURL(url);
				ReviewWindow.reviewObject.SetActive(false);
				ReviewWindow.reviewObject_back.SetActive(false);
	}


	public static int GetiOSVersion(){
		// Strips the OS prefix and parses the part before the first dot, e.g. "iPhone OS 9.3.2"
		// gives 9; a failed parse leaves 0, not -1.
		string iOSVer = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		int major = -1;
		int.TryParse(iOSVer.Split('.')[0], out major);
		return major;
	} 


		void OnMouseUp () {
		
		}
}
