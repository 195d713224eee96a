using UnityEngine;

public class title : MonoBehaviour {

    public float asp;
    GUITexture texture;
	// Use this for initialization
	void Start () {
        texture = GetComponent<GUITexture>();
        // Height-to-width ratio, read once: 800x200 gives 0.25.
        asp = this.guiTexture.pixelInset.height / this.guiTexture.pixelInset.width;
	}
	
	// Update is called once per frame
	void Update () {
        // A 1280-wide screen gets 1280 x 320.
        this.guiTexture.pixelInset = new Rect(0,0,Screen.width, Screen.width * asp);
	}
}
