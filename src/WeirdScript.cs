using UnityEngine;

public class WeirdScript : MonoBehaviour {

	/*
	public fields and values
	*/
	public Transform cam;
	public PlayerScript ps;
	
	/*
	methods
	*/
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		//Adjusts opacity of the background weirdness to be more weird
		//depending on how stressed the player is.
		if((ps.stress > 0.25 && ps.isdreaming && !ps.transition) || ps.stress >= 1){
			// Alpha is stress minus 0.25, so at full stress it reaches 0.75; when stress is at 1
			// it also shows while awake.
			renderer.material.color = new Color (1, 1, 1, ps.stress - 0.25f);
		}
		else{
			renderer.material.color = new Color (1, 1, 1, 0);
		}
		//If the alpha isn't 0, moves the object around randomly.
		//Additionally, the textures are framed to make the image size 36x36,
		//so this doesn't reveal any bare textures. (they repeat infinitely).
		if(renderer.material.color.a > 0){
			float newx, newy, newz;
			newx = cam.position.x;
			newy = cam.position.y;
			newz = transform.position.z;
			// Moving within ±18 of the camera stays inside the 36x36 textures, so no edge shows.
			newx += Random.value * 36 - 18;
			newy += Random.value * 36 - 18;

			transform.position = new Vector3(newx, newy, newz);
		}
	}
}
