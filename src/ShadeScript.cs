using UnityEngine;

public class ShadeScript : MonoBehaviour {


	/*
	public fields and values
	*/
	public PlayerScript ps;
	public int shadetime;
	public bool whileawake;
	public int shadeanim;
	public SpriteRenderer sr;
	public MiasmaScript ms;

	/*
	methods
	*/
	
	// Use this for initialization
	void Start () {
	
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		sr = GetComponentInChildren<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		//basic alternating anim
		bool goaway = false;
		shadeanim ++;
		if(shadeanim == 10){
			sr.sprite = ps.shade2;
		}
		else if(shadeanim >= 20){
			shadeanim = 0;
			sr.sprite = ps.shade1;
		}
	
		shadetime ++;
		if(shadetime >= 300 || ps.transition || ps.haswon){
			goaway = true;
			// The shade only leaves a poof when it times out or when the sleep countdown starts;
			// otherwise it just vanishes.
			if((ps.transition && !ps.isdreaming) || shadetime >= 300){
				Instantiate(ps.poof, new Vector3(transform.position.x, transform.position.y, -4.0f), Quaternion.identity);
			}
		}
		
		if(!goaway){

		if(!ps.gameover){
		if(!ps.ishurt){
		
		//constantly move towards the player
		Vector3 toplayer = ps.transform.position - transform.position;
		toplayer.Normalize();
		// 0.035 units per fixed step, normalised, so the shade moves at the same speed no matter
		// how far away the player is.
		transform.Translate(new Vector3(toplayer.x * 0.035f, toplayer.y * 0.035f, toplayer.z * 0.035f));

		// Shades hurt at 0.75 units, which is closer than the 1.1 units that miasma uses.
		if(Vector3.Distance(ps.transform.position, transform.position) < 0.75f){
			ps.ishurt = true;
			AudioSource.PlayClipAtPoint(ps.sfx[(int)(Random.value * 5 + 9)], transform.position);
		}

		//flip depending on which way the player is
		if(ps.transform.position.x < transform.position.x){
			sr.transform.localScale = new Vector3 (-4, 4, 1);
		}
		else{
			sr.transform.localScale = new Vector3 (4, 4, 1);
		}

		}
		}
	
		}
		else{
			// ms has to be set by whoever spawns the shade; clearing shadeout lets the miasma
			// spawn another one.
			ms.shadeout = false;
			DestroyObject(gameObject);
		}
		
	}
}
