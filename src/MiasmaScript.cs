using UnityEngine;

public class MiasmaScript : MonoBehaviour {

	/*
	public fields and values
	*/
	
	public PlayerScript ps;
	public bool retained;
	
	public int spawncountdown = -1;
	public bool shadeout;

	/*
	methods
	*/
	
	// Use this for initialization
	void Start () {
	
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {

		//spawn a shade randomly when close enough
		if(spawncountdown < 0){
			// The countdown is 50 to 299 frames, and it only ticks down while the player is within
			// 5 units.
			spawncountdown = (int)(Random.value * 250 + 50);
		}
		else{
			if(!shadeout && Vector3.Distance(transform.position, ps.transform.position) < 5){
				spawncountdown--;
				if(spawncountdown <= 0){
					//when ready to spawn, reroll and generate a spawn chance
					//based on the amount of stress
					spawncountdown = (int)(Random.value * 250 + 50);
					// The spawn chance equals stress, so at zero stress no shade appears; shadeout
					// keeps it to one shade per miasma at a time.
					if(Random.value < ps.stress){
						
						GameObject newshade = Instantiate(ps.shade, transform.position, Quaternion.identity) as GameObject;
						ShadeScript ss = newshade.GetComponent<ShadeScript>();
						ss.ms = this;
						shadeout = true;
						
						// Index 1 to 8 picks a random spawn sound from sfx.
						AudioSource.PlayClipAtPoint(ps.sfx[(int)(Random.value * 8 + 1)], transform.position);
					}
					
				}
			}
		}

		// Touching miasma hurts within 1.1 units, farther away than the 0.65 use range.
		if(Vector3.Distance(transform.position, ps.transform.position) < 1.1f && !ps.ishurt){
			ps.ishurt = true;
			AudioSource.PlayClipAtPoint(ps.sfx[(int)(Random.value * 5 + 9)], transform.position);
		}

		// Miasma survives waking up only when stress is at its maximum, and it is then cleared
		// with a poof on the next sleep countdown.
		if(ps.transition && !retained){
			//dissipates unless stress is maxed out
			if(ps.stress < 1){
				DestroyObject(gameObject);
			}
			else{
				retained = true;
			}
		}
		else{
			if(!ps.isdreaming && ps.transition && retained){
				Instantiate(ps.poof, new Vector3(transform.position.x, transform.position.y, -4.0f), Quaternion.identity);
				DestroyObject(gameObject);
			}
		}
	}
}
