using UnityEngine;

public class FlashScript : MonoBehaviour {

	/*
	public fields and values
	*/
	public int level;
	
	public bool whiteout;
	public bool playerwon;

	/*
	methods
	*/

	public void BeginFlash(){
		
		// Setting alpha to 1 makes the flash fully opaque, and FixedUpdate then fades it out at
		// 0.02 per step, about 50 steps.
		renderer.material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(whiteout){
		//flash goes from transparent to white with 200 steps
		if(renderer.material.color.a < 1){
			// At 0.005 per fixed step it takes 200 steps to reach full white; if alpha is already
			// at 1, no scene is loaded.
			renderer.material.color = new Color(1.0F, 1.0F, 1.0F, renderer.material.color.a + 0.005f);
			if(renderer.material.color.a >= 1){
				if(playerwon){
					// Only level values 1 and 2 load anything after a win, so any other level
					// value stays on the white screen.
					switch(level){
					case 1:
						Application.LoadLevel("level2");
						break;
					case 2:
						Application.LoadLevel("title");
						break;
					};
				}
				else{
					Application.LoadLevel("title");
				}
			}
		}
		}
		else{
		if(renderer.material.color.a > 0)
			renderer.material.color = new Color(1.0F, 1.0F, 1.0F, renderer.material.color.a - 0.02f);
		}
	}
}
