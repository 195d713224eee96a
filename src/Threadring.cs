/*
 * Draws a wobbling ring of line points around the player while the player is near the ground and
 * has no locked Kyojin. The ring rises in directions where up to five living Kyojin within d_max
 * lie. Each point's lift is the sum of getRingPos over those Kyojin, capped at twice r_max. The
 * ring is hidden whenever the player is above the ground band or has a lock.
 */
using UnityEngine;
using System.Collections;

public class Threadring : MonoBehaviour {
	public GameObject ringPrehab;
	private float d_max = 1000.0f;//最大距離
	private float d_min = 100.0f;//最小距離

	private float r_max = 1.0f;//最長半径
	private float r_min = 0.0f;//最小半径
	public static MainChara player;
	public LineRenderer line;
	// 巨人配列
	private ArrayList kyojins;


	// 一番近い巨人
	private GameObject nearestKyojin;



	
	int num = 24;
	float size = 0.1f;
	float rad = 2.0f;

	// Use this for initialization
	void Start () {
		line = GetComponent<LineRenderer>();
		// player is static, so every ring instance shares the last player found by Start.
		player = GameObject.Find("player").GetComponent<MainChara>();
		// One extra vertex so the last point (theta = 2π) lands on the first and closes the loop.
		line.SetVertexCount(num+1);
		
	}
	
	// Update is called once per frame
	void Update () {
		if(player.lockedKyojin == null){
			if(player.transform.position.y < player.groundLevel+0.5f){
				this.renderer.enabled = true;
				// The list is rebuilt every frame and keeps the first five qualifying Kyojin in
				// Kyojin.kyojins order, not the nearest five.
				kyojins = new ArrayList();

				if(Kyojin.kyojins != null){
					foreach(GameObject obj in Kyojin.kyojins){
						if (obj.GetComponent<Kyojin>().distanceFromPlayer < d_max && !obj.GetComponent<Kyojin>().isKilled) {
							kyojins.Add(obj);
							if(kyojins.Count == 5){
								break;
							}
						}
					}
				}else{
					// The renderer was already enabled above, so with no Kyojin list the line
					// keeps last frame's points.
					return;
				}
				
				for(int i = 0; i < num+1; i++){
					// theta steps evenly around the circle, 3.1415 standing for π; with num = 24,
					// each step is about 0.26 radians.
					float theta = (float)i/num*3.1415f*2.0f;
					Vector2 myVec = new Vector2(Mathf.Sin(theta),Mathf.Cos(theta));
					float newrad = 0.0f;
					
						
					foreach(GameObject obj in kyojins){
						newrad += getRingPos(myVec,obj);
					}
					newrad = Mathf.Min(newrad,r_max*2.0f);
					
					//fuwafuwa
					
					float fuwa = 0.05f*Mathf.Sin(theta*2.0f+Time.time*4.0f);

					// The lift is offset by a wobble of amplitude 0.05 with two waves around the
					// ring, moving at 4 radians per second, plus 0.2 above the player.
					line.SetPosition(i,rad*MainChara.vec2to3(myVec)+new Vector3(0.0f,newrad+fuwa,0.0f)+player.transform.position+0.2f*Vector3.up);
				}
				
			}else{
				this.renderer.enabled = false;
			}
		}else{
			this.renderer.enabled = false;
		}
		
	}

	float getRingPos(Vector2 myVec,GameObject g){
		Vector2 vec = MainChara.vec3to2(g.transform.position) - MainChara.vec3to2(player.transform.position);//二次元ベクトル
		float d = vec.magnitude;
		float theta = Vector2.Angle(myVec,vec)/180.0f*3.1415f;//なす角
		float newrad;
		// Only Kyojin within just under 90 degrees of this point's direction raise it, which also
		// keeps Cos(theta) away from zero.
		if(theta < 3.1415f/2.0f-0.1f){
			// d/cos(theta) is mapped linearly so 100 gives 1.11, clamped to 1, 550 gives 0.61 and
			// 1100 gives below 0, clamped to 0.
			newrad = (d_max - ((d/Mathf.Cos(theta))-d_min))/(d_max-d_min);
			newrad = Mathf.Max(Mathf.Min(1.0f,newrad),0.0f)*(r_max-r_min)+r_min;
		}else{
			newrad = 0.0f;
		}
		
		return newrad;
		
	}
		
}
