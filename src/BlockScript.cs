using UnityEngine;

//This script is used for several level objects:
//Standard Dirt Blocks (type 0),
//Switch Blocks (type 1),
//Switch Buttons (type 2),
//and Level Exits (type 4).

//Types 0 and 1 are pretty self-explanatory,
//but let's describe types 2 and 4.

//Buttons have 2 states, boolean switchstate.
//When the player presses 'Use', the button does 2 things: 
//It checks for each Switch Block that shares its id by checking its own
//public int switchid vs the switch blocks, and then calls the Switch Block function SwitchBlock,
//which changes it to the opposite of its state; this is shown in each object's sprite.
//It also swaps its own switchstate and sprite image.

//Exits are simple. When the player uses them while awake, the game ends and
//the screen fades to white, and when it finishes, the next level is loaded.


public class BlockScript : MonoBehaviour {

	public int blocktype;
	public bool dreamstate;
	public bool switchstate;
	public int switchid;

	public PlayerScript ps;
	public SpriteRenderer sr;

	//Changes the state of the switch block used in SwitchBlock.
	//This isn't used for button blocks,
	//which flip the whole sequence in FlipSwitch.
	//It disables/enables the collider and changes the image.
	private void SwitchBlock(){
		// Turning off hides the block with sprite 11 and drops the collider so the player can pass
		// through it.
		if(switchstate)
		{
			switchstate = false;
			collider2D.enabled = false;
			sr.sprite = ps.bricksprite[11];
		}
		else
		{
			switchstate = true;
			collider2D.enabled = true;
			// Turning back on has to pick the awake or dream sprite, since Update only changes
			// sprites when the dream state flips.
			if(dreamstate){
				sr.sprite = ps.bricksprite[3];
			}
			else{
				sr.sprite = ps.bricksprite[1];
			}
		}
	}

	//Used by Buttons (type 2).
	//Changes the state of the switch button,
	//Checks for all switch blocks with this id,
	//and changes them with switchblock.
	private void FlipSwitch(){
		// Both branches toggle every matching block once, so pressing the button twice puts all
		// the blocks back where they started.
		if(switchstate){
			switchstate = false;
			sr.sprite = ps.bricksprite[6];
			GameObject[] switchblocks;
			// Only objects tagged "SwitchBlocks" are searched, and each one needs a BlockScript,
			// otherwise GetComponent returns null and the next line fails.
			switchblocks = GameObject.FindGameObjectsWithTag("SwitchBlocks");
			BlockScript bs;
			foreach(GameObject switchblock in switchblocks){
				bs = switchblock.GetComponent<BlockScript>();
				if(bs.switchid == switchid){
					bs.SwitchBlock();
				}
			}
		}
		else
		{
			switchstate = true;
			sr.sprite = ps.bricksprite[7];
			GameObject[] switchblocks;
			switchblocks = GameObject.FindGameObjectsWithTag("SwitchBlocks");
			BlockScript bs;
			foreach(GameObject switchblock in switchblocks){
				bs = switchblock.GetComponent<BlockScript>();
				if(bs.switchid == switchid){
					bs.SwitchBlock();
				}
			}
		}
		AudioSource.PlayClipAtPoint(ps.sfx[0], transform.position);
	}

	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		sr = GetComponentInChildren<SpriteRenderer>();

		// Buttons and exits have their colliders turned off so the player can overlap them, which
		// matters because using them needs the player within 0.65 units.
		switch(blocktype){
		case 1:
			//switch blocks are the opposite;
			//if they're switched off, they need to disable the collider
			if(!switchstate){
				collider2D.enabled = false;
				sr.sprite = ps.bricksprite[11];
			}
			break;
		case 2:
			collider2D.enabled = false;
			if(switchstate){
				sr.sprite = ps.bricksprite[7];
			}
			break;
		case 4:
			collider2D.enabled = false;
			break;
		};
	}
	
	// Update is called once per frame
	void Update () {

		if(ps.isdreaming){
			//change sprites depending on dream state
			if(!ps.transition && !dreamstate){
				dreamstate = true;
				if(blocktype == 0){
					sr.sprite = ps.bricksprite[2];
					// Each dirt block has a chance of stress * 1/3 to grow miasma, but never
					// within 2.5 units of the player, so none appears right on top of them.
					if(Random.value * 3 < ps.stress && Vector3.Distance(ps.transform.position, transform.position) > 2.5f){
						Instantiate(ps.miasma, transform.position, Quaternion.identity);
					}
				}
				else if(blocktype == 1 && switchstate){
					sr.sprite = ps.bricksprite[3];
				}
				else if(blocktype == 4){
					sr.sprite = ps.bricksprite[11];
				}
			}
			else if(ps.transition && dreamstate){
				dreamstate = false;
				if(blocktype == 0){
					sr.sprite = ps.bricksprite[0];
				}
				else if(blocktype == 1 && switchstate){
					sr.sprite = ps.bricksprite[1];
				}
				else if(blocktype == 4){
					sr.sprite = ps.bricksprite[5];
				}
			}
		}

		//detect player action
		if(!ps.gameover && Vector3.Distance(transform.position, ps.transform.position) < 0.65f){
			if(blocktype == 2 && Input.GetButtonDown("Use") && !(ps.transition)){
				FlipSwitch();
			}
			else if(blocktype == 4 && Input.GetButtonDown("Use") && !(ps.transition) && !ps.isdreaming && !ps.ishurt){
				ps.gameover = true;
				ps.haswon = true;
				ps.fs.whiteout = true;
				ps.fs.playerwon = true;
				// Clearing every music flag fades all the layers out during the win whiteout.
				ps.pm1 = false;
				ps.pm2 = false;
				ps.pm3 = false;
				ps.pm4 = false;
				ps.pm5 = false;
			}
		}
	}
}
