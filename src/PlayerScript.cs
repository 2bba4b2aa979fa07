using UnityEngine;

public class PlayerScript : MonoBehaviour {

	/*
	public fields and values
	*/
	
	public Sprite[] playsprite = new Sprite[16];
	public bool isdreaming;
	public float movespeed = 2.0f;
	public float jumpspeed = 4.0f;
	public bool ishurt;
	public int transtime = 150;
	public bool haswon;
	public bool faceright = true;
	public SpriteRenderer cursprite;
	public bool transition;
	public bool gameover;
	public int idletime;
	public int animstep;
	public bool sleepright = true;
	public Sprite[] bricksprite = new Sprite[12];
	public Material[] backgrounds = new Material[6];
	public int hurtdelay;
	public GameObject sleepingbody;
	public float energy = 1.0f;
	
	public FlashScript fs;
	public Transform enbar;
	public float stress;
	public Transform stbar;
	public Renderer spotlight;
	
	public GameObject miasma;
	public GameObject shade;
	public GameObject poof;
	
	public GameObject reliever;
	public GameObject relieveget;
	
	public int levelleft;
	public int levelright;
	
	public Sprite shade1;
	public Sprite shade2;

	public AudioClip[] sfx = new AudioClip[18];
	
	public AudioSource mus1;
	public AudioSource mus2;
	public AudioSource mus3;
	public AudioSource mus4;
	public AudioSource mus5;
	
	public bool pm1 = true;
	public bool pm2 = true;
	public bool pm3 = false;
	public bool pm4 = false;
	public bool pm5 = false;

	/*
	methods
	*/

	private void RemoveRelievers(){
		GameObject[] relis;
		relis = GameObject.FindGameObjectsWithTag("Reliever");
		foreach(GameObject reli in relis){
			DestroyObject(reli);
		}
	}

	/// <summary>
	/// Relievers are dropped at whole-number spots across the level width, y from 0 to 7, and
	/// never within 2 units of the player.
	/// </summary>
	private void AddRelievers(){
		int rx;
		int ry;
		int r = 0;
		do{
			rx = (int)(Random.value * (levelright - levelleft) + levelleft);
			ry = (int)(Random.value * 9 - 1);
			if(Vector3.Distance(transform.position, new Vector3(rx, ry, 0)) > 2f){
				r ++;
				Instantiate(reliever, new Vector3(rx, ry, -0.5f), Quaternion.identity);
			}
		}while(r < (levelright - levelleft)/2);
	}

	void OnCollisionEnter2D(Collision2D coll){
		if(coll.gameObject.tag == "Spikes" && !(gameover) && !(ishurt)){
			ishurt = true;
			AudioSource.PlayClipAtPoint(sfx[(int)(Random.value * 5 + 9)], transform.position);
		}
		else if(coll.gameObject.tag == "Reliever"){
			Instantiate(relieveget, coll.gameObject.transform.position, Quaternion.identity);
			AudioSource.PlayClipAtPoint(sfx[17], transform.position);
			DestroyObject(coll.gameObject);
			// Each reliever only lowers stress by 0.005, and stress is clamped at zero.
			stress -= 0.005f;
			if(stress <= 0){
				stress = 0.0f;
			}
		}
	}

	// Use this for initialization
	void Start () {

		//This is to make sure that the player doesn't glitch out,
		//and throw its sleeping body all over the place.
		Collider2D[] cols = GetComponents<Collider2D>();
		foreach(Collider2D target in cols){
			// The sleeping body's collider has to ignore every player collider, otherwise the two
			// would push each other apart when they overlap or swap places.
			Physics2D.IgnoreCollision(sleepingbody.collider2D, target);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!gameover){
		//The player object has 2 modes. The first is the control mode,
		//which lets the player either swap or play the game.
		//Even in the event of a swap, it is still possible to move.
		//The second one is the buffer mode, which temporarily freezes player control
		//between swaps. In this mode, the transtime is also counting down until the actual swap.
		
		
		if(!transition && !ishurt){
			
			// Falling below y = -2.5 counts as getting hurt rather than ending the game directly.
			if(transform.position.y <= -2.5){
				ishurt = true;
				AudioSource.PlayClipAtPoint(sfx[(int)(Random.value * 5 + 9)], transform.position);
			}
			else{

			float speedx;
			
			if(!isdreaming && energy <= 0.2f){
				speedx = movespeed/2 * Input.GetAxis("Horizontal");
			}
			else{
				speedx = movespeed * Input.GetAxis("Horizontal");
			}
			if(speedx < 0){
				faceright = false;
			}
			else if(speedx > 0){
				faceright = true;
			}
			float speedy;
			speedy = rigidbody2D.velocity.y;
			if(isdreaming){
				speedy = movespeed * Input.GetAxis("Vertical");
			}
			else{
				// A jump needs zero vertical speed, which stands in for being on the ground, and
				// more than 0.2 energy; each jump costs 0.025 energy and adds 0.0025 stress.
				if(Input.GetButtonDown("Jump") && speedy == 0 && energy > 0.2f){
					speedy = jumpspeed;
					// sfx[18] is past the array's default length of 18, so the inspector array
					// must hold at least 19 clips.
					AudioSource.PlayClipAtPoint(sfx[18], transform.position);
					energy -= 0.025f;
					stress += 0.0025f;
					if(stress > 1){
						stress = 1;
					}
				}
			}
			
			rigidbody2D.velocity = new Vector2(speedx, speedy);
			
			if(faceright){
				cursprite.transform.localScale = new Vector3 (3.5f, 3.5f, 1);
			}
			else{
				cursprite.transform.localScale = new Vector3 (-3.5f, 3.5f, 1);
			}
			
			if(isdreaming){
				//dream anims
				if(speedx == 0 && speedy < movespeed/2.0f){
					if(idletime > 9 * 15){
						cursprite.sprite = playsprite[10];
					}
					else{
						cursprite.sprite = playsprite[8];
					}
				}
				else{
					cursprite.sprite = playsprite[9];
				}
			}
			else{
				//normal anims

			if(energy > 0.2f){
				if(speedx == 0 && speedy == 0){
					if(idletime > 9 * 15){
						cursprite.sprite = playsprite[2];
					}
					else{
						cursprite.sprite = playsprite[0];
					}
				}
				else if(speedy > 0){
					cursprite.sprite = playsprite[1];
				}
				else{
					if(animstep > 10){
						cursprite.sprite = playsprite[0];
					}
					else{
						cursprite.sprite = playsprite[1];
					}
				}
			}
			else{
				if(speedx == 0 && speedy == 0){
					if(idletime > 9 * 15){
						cursprite.sprite = playsprite[6];
					}
					else{
						cursprite.sprite = playsprite[4];
					}
				}
				else if(speedy > 0){
					cursprite.sprite = playsprite[5];
				}
				else{
					if(animstep > 10){
						cursprite.sprite = playsprite[4];
					}
					else{
						cursprite.sprite = playsprite[5];
					}
				}
			}
			
			}

			// Waking early needs the player to be back at the sleeping body, and adds 0.1 stress.
			if(isdreaming && !transition && Vector3.Distance(sleepingbody.transform.position, transform.position) < 0.65f && Input.GetButtonDown("Change")){
				
				stress += 0.1f;
				if(stress > 1){
					stress = 1;
				}
				transition = true;
				AudioSource.PlayClipAtPoint(sfx[(int)(Random.value * 3 + 14)], transform.position);
				fs.BeginFlash();
				RemoveRelievers();
				//theme spectrum
				if(stress >= 1){
					pm1 = false;
					pm2 = false;
					pm3 = false;
					pm4 = false;
					pm5 = true;
				}
				else{
					pm1 = true;
					pm2 = true;
					pm3 = false;
					pm4 = false;
					pm5 = false;
				}
				//In case you're wondering, everything with the player and its body
				//essentially swaps places. This makes sure the player doesn't
				//glitch through walls and wind up dead for game consistency.
				transform.position = sleepingbody.transform.position;
				sleepingbody.transform.position = new Vector3(0, 10, 0);
				sleepingbody.rigidbody2D.isKinematic = true;

				// The body's x scale of 1 or -1 records which way the player faced when falling
				// asleep.
				if(sleepingbody.transform.localScale.x == 1){
					faceright = true;
					cursprite.transform.localScale = new Vector3 (3.5f, 3.5f, 1);
				}
				else{
					faceright = false;
					cursprite.transform.localScale = new Vector3 (-3.5f, 3.5f, 1);
				}
			}
			else if(!isdreaming && !transition && stress < 1 && Input.GetButtonDown("Change")){
				
				stress += 0.1f;
				if(stress > 1){
					stress = 1;
				}
				transition = true;
				AudioSource.PlayClipAtPoint(sfx[(int)(Random.value * 3 + 14)], transform.position);
			}
			}
		}
		else{
			//buffer mode; makes the player stop moving
			if(isdreaming){
				rigidbody2D.velocity = new Vector2(0, 0);
			}
			else{
				rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
			}
			
			//While swapping, the player plays an animation
			//that shows the countdown before the swap actually finishes.
			//A hurt player keeps the hurt sprite that FixedUpdate sets.
			if(ishurt){
				cursprite.sprite = playsprite[11];
			}
			else if(transtime < 50){
				if(!isdreaming){
					cursprite.sprite = playsprite[14];
				}
				else{
					cursprite.sprite = playsprite[4];
				}
			}
			else if(transtime < 100){
				cursprite.sprite = playsprite[12];
			}
			else{
				if(!isdreaming){
					cursprite.sprite = playsprite[7];
				}
				else{
					cursprite.sprite = playsprite[13];
				}
			}
		}
		}

		//Just press escape anywhere in the game to go back to the start.
		if(Input.GetKeyDown("escape")){
			Application.LoadLevel("title");
		}
	}
	
	void OnGUI () {
		if(!gameover){
		
		//Energy and Stress Bar labels
	 	GUI.Box(new Rect(0, 50, 65, 25), "ENERGY");
		GUI.Box(new Rect((Screen.width - 65), 50, 65, 25), "STRESS");
		}
	}

	// Update is called once per frame
	void FixedUpdate () {
		
		if(!gameover){
		
		stbar.localScale = new Vector3 (stress * 5, 1, 1);
		// The spotlight shows stress as its alpha while dreaming, and always once stress reaches
		// 1.
		if((isdreaming && !transition) || stress >= 1){
			spotlight.material.color = new Color (1, 1, 1, stress);
		}
		else{
			spotlight.material.color = new Color (1, 1, 1, 0);
		}
		
		if(ishurt){
			if(isdreaming){
				rigidbody2D.velocity = new Vector2(0, 0);
			}
			else{
				rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
			}
			cursprite.sprite = playsprite[11];
			hurtdelay ++;
			// Getting hurt freezes the player for 25 fixed steps, then adds 0.2 stress: in a dream
			// it throws the player back to the body, while awake it ends the game.
			if(hurtdelay == 25){
				hurtdelay = 0;
				stress += 0.2f;
				if(stress > 1){
					stress = 1;
				}
				if(isdreaming){
					transition = true;
					fs.BeginFlash();
					RemoveRelievers();
					//theme spectrum
					if(stress >= 1){
						pm1 = false;
						pm2 = false;
						pm3 = false;
						pm4 = false;
						pm5 = true;
					}
					else{
						pm1 = true;
						pm2 = true;
						pm3 = false;
						pm4 = false;
						pm5 = false;
					}
					//In case you're wondering, everything with the player and its body
					//essentially swaps places. This makes sure the player doesn't
					//glitch through walls and wind up dead for game consistency.
					transform.position = sleepingbody.transform.position;
					sleepingbody.transform.position = new Vector3(0, 10, 0);
					sleepingbody.rigidbody2D.isKinematic = true;

					if(sleepingbody.transform.localScale.x == 1){
						faceright = true;
						cursprite.transform.localScale = new Vector3 (3.5f, 3.5f, 1);
					}
					else{
						faceright = false;
						cursprite.transform.localScale = new Vector3 (-3.5f, 3.5f, 1);
					}
				}
				else{
					gameover = true;
					fs.whiteout = true;
					pm1 = false;
					pm2 = false;
					pm3 = false;
					pm4 = false;
					pm5 = false;
				}
				ishurt = false;
			}
		}
		else{
		if(transition){
			// The sleep swap takes 150 fixed steps; waking only clears isdreaming here because the
			// body swap already happened when the countdown started.
			if(transtime > 0){
				transtime --;
			}
			else{
				transition = false;
				transtime = 150;
				if(isdreaming){
					isdreaming = false;
				}
				else{
					//In case you're wondering, everything with the player and its body
					//essentially swaps places. This makes sure the player doesn't
					//glitch through walls and wind up dead for game consistency.
					sleepingbody.transform.position = transform.position;
					sleepingbody.rigidbody2D.isKinematic = false;
					if(faceright){
						sleepingbody.transform.localScale = new Vector3 (1, 1, 1);
					}
					else{
						sleepingbody.transform.localScale = new Vector3 (-1, 1, 1);
					}
					isdreaming = true;
					fs.BeginFlash();
					AddRelievers();
					//theme spectrum
					if(stress < 0.25f){
						pm1 = true;
						pm2 = false;
						pm3 = true;
						pm4 = false;
						pm5 = false;
					}
					else if(stress < 0.75f){
						pm1 = true;
						pm2 = false;
						pm3 = false;
						pm4 = true;
						pm5 = false;
					}
					else{
						pm1 = false;
						pm2 = false;
						pm3 = false;
						pm4 = false;
						pm5 = true;
					}
				}
			}
		}
		else{

		// In a dream, slow upward drifting below movespeed/2 still counts as idle, which matches
		// the idle check in Update.
		if((rigidbody2D.velocity.x == 0 && rigidbody2D.velocity.y == 0 && !isdreaming)
		   || (rigidbody2D.velocity.x == 0 && rigidbody2D.velocity.y < movespeed/2.0f && isdreaming)){
			idletime ++;
			// idletime wraps at 150, so the long-idle sprite shows for steps 136 to 149 of each
			// cycle.
			if(idletime >= 150){
				idletime = 0;
			}
		}
		else{
			if(!isdreaming && rigidbody2D.velocity.y == 0){
				animstep ++;
				if(animstep >= 20){
					animstep = 0;
				}
				idletime = 0;
			}
			else{
				idletime = 0;
				animstep = 0;
			}
		}

		if(!isdreaming){
			// Awake, 0.0005 a step drains full energy in 2000 fixed steps, and stress goes up by a
			// tenth of that.
			float drain = 0.0005f;
			energy -= drain;
			if(energy <= 0){
				energy = 0;
				// Running out of energy starts the same countdown into sleep as pressing Change.
				transition = true;
				AudioSource.PlayClipAtPoint(sfx[(int)(Random.value * 3 + 14)], transform.position);
			}
			stress += drain/10;
			if(stress > 1){
				stress = 1;
			}
		}
		else
		{
			energy += 0.0005f;
			if(energy >= 1){
				energy = 1;
				// This check only corrects stress that has gone below zero; it never lowers stress
				// from a higher value.
				if(stress < 0){
					stress = 0;
				}
				transition = true;
				AudioSource.PlayClipAtPoint(sfx[(int)(Random.value * 3 + 14)], transform.position);
				fs.BeginFlash();
				RemoveRelievers();
				//theme spectrum
				if(stress >= 1){
					pm1 = false;
					pm2 = false;
					pm3 = false;
					pm4 = false;
					pm5 = true;
				}
				else{
					pm1 = true;
					pm2 = true;
					pm3 = false;
					pm4 = false;
					pm5 = false;
				}
				//In case you're wondering, everything with the player and its body
				//essentially swaps places. This makes sure the player doesn't
				//glitch through walls and wind up dead for game consistency.
				transform.position = sleepingbody.transform.position;
				sleepingbody.transform.position = new Vector3(0, 10, -1);
				sleepingbody.rigidbody2D.isKinematic = true;

				if(sleepingbody.transform.localScale.x == 1){
					faceright = true;
					cursprite.transform.localScale = new Vector3 (3.5f, 3.5f, 1);
				}
				else{
					faceright = false;
					cursprite.transform.localScale = new Vector3 (-3.5f, 3.5f, 1);
				}
			}
		}

		//Energy And Stress Stuff
		enbar.localScale = new Vector3 (energy * 5, 1, 1);
		
		}
		}
		
		}
		else{
			//When gameover is true, it means you either won or lost.
			//If you won, the player does the shy thing.
			if(haswon){
				cursprite.sprite = playsprite[3];
			}
			else{
				//Otherwise, the player looks all sad and hopeless.
				cursprite.sprite = playsprite[15];
			}
			rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
		}
		
		
		//AUDIO
		
		if(pm1){
			// Volume moves 0.02 each fixed step, so a layer takes 50 steps to fade fully in or
			// out; AudioSource clamps volume to 0 through 1.
			mus1.volume += 0.02f;
		}
		else{
			mus1.volume -= 0.02f;
		}
		
		if(pm2){
			mus2.volume += 0.02f;
		}
		else{
			mus2.volume -= 0.02f;
		}
		
		if(pm3){
			mus3.volume += 0.02f;
		}
		else{
			mus3.volume -= 0.02f;
		}
		
		if(pm4){
			mus4.volume += 0.02f;
		}
		else{
			mus4.volume -= 0.02f;
		}
		
		if(pm5){
			mus5.volume += 0.02f;
		}
		else{
			mus5.volume -= 0.02f;
		}
	
	}
}
