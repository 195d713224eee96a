/*
 * Static helpers start one shared ad session on first use, then show fullscreen ads or a single
 * bottom banner. Each public helper calls startSession first, so callers can use them before any
 * instance has woken.
 */
using UnityEngine;

public class revmobSterter : MonoBehaviour {

		private static RevMob revmob;
		private static RevMobBanner banner;

		private static readonly System.Collections.Generic.Dictionary<string, string> REVMOB_APP_IDS = new System.Collections.Generic.Dictionary<string, string>(){
				{"Android", "REVMOB_ANDROID_APP_ID"},
				{"IOS","REVMOB_IOS_APP_ID"}
		};

		// Use this for initialization
		void Awake () {
				startSession();
		}

		public static void startSession(){
				// The field is static, so this check starts the session once for all instances.
				if(revmob == null){
						revmob = RevMob.Start(REVMOB_APP_IDS,"revmob");
				}
		}

		public static void fullScreen(){
				startSession();
				revmob.ShowFullscreen();
		}

		public static void setBunnerBottom() {
				startSession();
				// Hiding first releases any earlier banner, so at most one banner is alive.
				hideBunnerBottom();
				banner = revmob.CreateBanner();
				banner.Show();
		}
       public static void hideBunnerBottom(){
               startSession();
               if (banner != null){
                       banner.Hide();
                       banner.Release();
                       banner = null;
               }
       }
}
