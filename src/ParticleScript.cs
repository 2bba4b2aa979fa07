using UnityEngine;

public class ParticleScript : MonoBehaviour {

	/*
	methods
	*/
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// The object destroys itself as soon as its particle system has finished playing.
		if(!particleSystem.isPlaying){
			DestroyObject(gameObject);
		}

	}
}
