using UnityEngine;

//This is a kind of clever script, that does 2 things.
//First, it can apply the parallax effect to background images.
//Second, it can swap between 2 textures depending on whether the player is dreaming or not.

public class BackgroundScript : MonoBehaviour {

	public PlayerScript ps;
	public int bglayer;
	public float offset;
	public Transform cam;

	public bool dreambg;

	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
		//First, the dreambg swapping thing.
		if(dreambg){
			// While the swap countdown runs, the awake texture is forced back so the dream look
			// only shows once the player has fully settled into the dream.
			if(!ps.isdreaming || ps.transition){
				dreambg = false;
				renderer.material = ps.backgrounds[bglayer];
			}
		}
		else{
			if(ps.isdreaming && !ps.transition){
				dreambg = true;
				// Dream materials sit three slots after the awake ones, so bglayer must stay
				// between 0 and 2 with backgrounds holding six entries.
				renderer.material = ps.backgrounds[bglayer + 3];
			}
		}

		//Parallax effect
		float newx = cam.position.x;
		// Dividing by a larger number moves the layer more slowly: at camera x = 35, layer 0 sits
		// at 20, layer 1 at 28 and layer 2 at about 33.3.
		switch(bglayer){
		case 0:
			newx /= 1.75f;
			break;
		case 1:
			newx /= 1.25f;
			break;
		case 2:
			newx /= 1.05f;
			break;
		}
		newx += offset;
		//The background repeats every 35.7 units.
		//This code checks if the background is too far to the left or right, and adds or subtracts 35.7
		//units accordingly to get the x position back in view of the camera.
		//This creates the illusion of a never ending level!
		if(newx < cam.position.x - 20){
			// The do-while always steps at least once, so a position just past the left edge still
			// jumps a full 35.7 units.
			do{
				newx += 35.7f;
			}while(newx < cam.position.x - 24);
		}
		else if(newx > cam.position.x + 24){
			do{
				newx -= 35.7f;
			}while(newx > cam.position.x + 24);
		}
		transform.position = new Vector3(newx, transform.position.y, transform.position.z);

	}
}
