using UnityEngine;

public class CameraScript : MonoBehaviour {

	/*
	public fields and values
	*/
	
	public Transform player;
	
	/*
	methods
	*/
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Only x follows the player; y and z stay as placed in the scene.
		transform.position = new Vector3(player.position.x, transform.position.y, transform.position.z);
	
	}
}
