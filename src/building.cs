/*
 * Hides every renderer in this object's hierarchy once the player is more than renderDist away and
 * shows them again when the player comes back within it.
 */
using UnityEngine;

public class building : MonoBehaviour {
	public float distanceFromPlayer;
	
	private bool isInvisible;
	private float renderDist = 700f;
	private GameObject player;
	// Use this for initialization
	
	void Start () {
		player = GameObject.Find("player");
	}
	
	void upDateVisible(Transform t,bool invisiblity){
		Renderer r = t.gameObject.GetComponent<Renderer>();
		
		if(r != null){
			r.enabled = !invisiblity;
		}
		for(int i = 0; i < t.childCount; i++){
			upDateVisible(t.GetChild(i),invisiblity);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		distanceFromPlayer = Vector3.Distance(this.transform.position,player.transform.position);
		if(!isInvisible && distanceFromPlayer > renderDist){
			upDateVisible(this.transform,true);
		}
		if(isInvisible && distanceFromPlayer < renderDist){
			upDateVisible(this.transform,false);
		}
		// Renderers are only toggled when the distance crosses renderDist, not on every frame.
		isInvisible = distanceFromPlayer > renderDist;
		
	}
}
