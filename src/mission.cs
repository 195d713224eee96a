/*
 * Runs one button of a mission select screen. init fades the button in, locked or unlocked from
 * saved progress. A tap on an unlocked button slides the other buttons out, fades to black, and
 * after one second loads the game scene. Each frame the button is resized to the screen and
 * follows its RigidVector, which init or gone must create first.
 */
using UnityEngine;

public class mission : MonoBehaviour {

		public float asp;
		private RigidVector vec;
		private GUITexture texture;
		private int missionnum;
		private bool isLocked;
		private bool isInited = false;
		private float endTime = -1;

		// Use this for initialization
		void Start () {
				// The number comes from the text after the first underscore, e.g. "mission_3"
				// gives 3; a name without an underscore throws here.
				missionnum = int.Parse(this.gameObject.name.Split('_')[1]);
				texture = GetComponent<GUITexture>();
				// Height-to-width ratio of the authored inset, kept so Update can rescale without
				// distortion.
				asp = guiTexture.pixelInset.height / guiTexture.pixelInset.width;
				texture.color = new Color(texture.color.r,texture.color.g,texture.color.b,0);
		}

		public void init() {

				texture.color = new Color(texture.color.r,texture.color.g,texture.color.b,1);
				// Unlocked when the previous mission's saved value is 100; mission 1 is always
				// open.
				if ( PlayerPrefs.GetInt("mission_"+(missionnum-1)) == 100 || missionnum == 1) {
						print (missionnum+"is unlocked");
						texture.texture = Instantiate(Resources.Load("pic_mission_"+missionnum)) as Texture;
						isLocked = false;
				}else {
						print (missionnum+"is locked");
						texture.texture = Instantiate(Resources.Load("mission_locked")) as Texture;
						isLocked = true;
				}
				vec = new RigidVector();
				vec.EaseOutFade(this.transform.position,texture.color,Vector3.left,1.0f,0.1f * missionnum);
				vec.Update ();

		}

		public void gone () {
				if (vec != null) {
						vec.EaseInFade(this.transform.position,texture.color,Vector3.right,1.0f,0.1f * missionnum,onEnd);
						vec.Update ();
				}
		}

		public void onEnd () {
				Destroy (this);
		}

		// Update is called once per frame
		void Update () {
				// For example, on a 1000-pixel-wide screen with asp 0.5 the inset becomes 400 by
				// 200.
				guiTexture.pixelInset = new Rect (0, 0, Screen.width*0.4f,Screen.width * asp * 0.4f);
				if (vec != null) {
						vec.Update();
						this.transform.position = vec.position;
						texture.color = vec.color;
				}
				// endTime stays -1 until a tap sets it; then the music volume drops from 1 to 0
				// over one second.
				if ( endTime > 0   ) {
						Camera.main.GetComponent<AudioSource>().volume = 1.0f - (Time.time - endTime);
						if ( Time.time - endTime  > 1 ) {
								// Setting it back to -1 makes the scene change run only once.
								endTime = -1;
								tipsView.showTips(true);
								GameObject.Find("Menu").GetComponent<menu>().StartFade(Color.clear,0);
								GameManager.resetTheGame();//追加分をリセットする
								GameManager.MissionCode = missionnum;
								Camera.main.GetComponent<AudioSource>().Stop();
								if (PlayerPrefs.GetInt("isMinimal") != 100 ) Application.LoadLevel("main");
								else Application.LoadLevel("main_minimal");
								return;
						}
				}
		}

		void OnMouseDown () {
				if ( isLocked)  return;
				
				// The first tap on mission 4 sets the flag and shows the review window instead of
				// starting, so the next tap proceeds.
				if (PlayerPrefs.GetInt("isReviewRead")!= 100 && missionnum == 4) {
						PlayerPrefs.SetInt ("isReviewRead",100);
						ReviewWindow.reviewObject.SetActive(true);
						ReviewWindow.reviewObject_back.SetActive(true);
				}else{
						GameObject.Find ("SEManager").GetComponent<AudioSource>().Play();
						Transform parent = GameObject.Find ("missionselect").transform;
						for ( int i = 0 ; i < parent.childCount ; i++) {
							if ( parent.GetChild(i).gameObject == this.gameObject ) continue;
								// Every other child of missionselect must carry a mission
								// component for this call to succeed.
								parent.GetChild(i).gameObject.GetComponent<mission>().gone();
						}
			
						GameObject.Find ("Menu").GetComponent<menu>().StartFade(Color.black,1);
						endTime = Time.time;
				}
		}
		
		void OnMouseUp () {
		
		}
}
