/*
 * Animates a UISlider's value from a start fraction to an end fraction over a delayed time window,
 * optionally wrapping past 1 a given number of times. Move creates a helper GameObject that holds
 * the slider and the timing. Update recomputes x each frame, writes it to the slider, and destroys
 * the helper after the window ends.
 */
using UnityEngine;

public class PtBarAnimation : MonoBehaviour {
	GameObject targetObj;
	UISlider target;
	double startLine;
	double endLine;
	float startTime;
	float endTime;
	int loopTimes;

	float loop1;
	float loop2;
	float loop3;
	float loop4;
	float loop5;
	
	float x;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		if (Time.time > startTime) {

			if (loopTimes == 0) {

				// With no wraps this is a plain linear move, clamped to endLine once p passes 1.
				float p = (Time.time - startTime) / (endTime - startTime);
				if (p <= 1) {
					//時系列的な
					x = (float)(startLine + (endLine - startLine) * p);
				} else {
					x = (float)endLine;
				}
			} else if (loopTimes > 0) {

				float p = (Time.time - startTime) / (endTime - startTime);
				if (p <= 1) {

					//時系列的な
					float pt = - (float)startLine + (float)endLine;
					for(int i = 0; i < loopTimes; i ++) {
						++pt;
					}

					float sectionTime = endTime - startTime;

					float pv = pt / sectionTime;

					// While the unwrapped value is at most 1, it rises from startLine and loop1
					// records the last such frame time. In the example it passes 1 at about 1.23
					// s.
					if(((float)startLine + (Time.time - startTime) * pv) <= 1) {
						x = ((float)startLine + (Time.time - startTime) * pv);
						loop1 = Time.time;
					} else if(((float)startLine + (Time.time - startTime) * pv) > 1) {
						// After a wrap, x restarts from 0, measured from the stored time; in the
						// example it reaches 0.5 at 2 s. loop2 and loop3 track a second and a
						// third wrap.
						x = (Time.time - loop1) * pv;
						if(x > 1) {
							x = (Time.time - loop2) * pv;
							if(x > 1) {
								x = (Time.time - loop3) * pv;
							} else {
								loop3 = Time.time;
							}
						} else {
							loop2 = Time.time;
						}
					}
				} else {
					x = (float)(endLine);
				}

			} else {
				x = (float)(endLine);
			}
		} else {
			x = (float)(startLine);
		}

		target.value = x;
		if (Time.time > endTime) {
			Destroy(this.gameObject);
		}
	}

	public static void Move(GameObject targetObj, double start, double end, float delay, float interval, int loop){
		//オブジェクト作成
		GameObject Mover = new GameObject();
		//コンポーネント追加
		PtBarAnimation mover = Mover.AddComponent<PtBarAnimation>();
		
		mover.targetObj = targetObj;
		mover.target = targetObj.GetComponent<UISlider>();
		
		//色々設定
		mover.startLine = start;
		mover.endLine = end;
		mover.startTime = Time.time + delay;
		mover.endTime = mover.startTime + interval;
		mover.loopTimes = loop;

	}
}
