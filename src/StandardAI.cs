/*
 * Each frame, checks every name in stateList against the Animator with Appear.stateEquals, and for
 * each match records when that state began and calls the public method of the same name on this
 * object by reflection.
 */
using UnityEngine;

public class StandardAI : MonoBehaviour
{
	private Animator anim;
	public string currentState;	// 見栄えのために
	public float timeSinceLastTransition;   // 経過時間を保存

	public string[] stateList;
		
	// Use this for initialization
	protected void Start ()
	{
		anim = GetComponent<Animator>();
		timeSinceLastTransition = Time.time;
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		checkAction();
	}
	
	private void checkAction(){
		if(stateList == null) {
			return;
		}
		
		foreach(string state in stateList) {
			if(Appear.stateEquals(anim, state)) {	
				if(!currentState.Equals(state)) {	
					currentState = state;	// ステートが違うときの処理
					timeSinceLastTransition = Time.time;
				}
				
				// A public parameterless method named exactly like the state must exist on the
				// runtime type, or GetMethod finds nothing and the call fails.
				GetType().GetMethod(state).Invoke(this, null);
			}
		}		
	}		
}
