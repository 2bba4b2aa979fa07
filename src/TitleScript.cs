/*
 * Runs the title screen: OnGUI draws the instructions box on every GUI pass, while Update polls
 * the keyboard, so Space loads level1 and Escape quits.
 */
using UnityEngine;

public class TitleScript : MonoBehaviour {
	
	/*
	methods
	*/
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
		// The box is 600 by 200, so subtracting half of each size from the screen centre keeps it
		// centred at any resolution.
		GUI.Box(new Rect(Screen.width/2 - 300,Screen.height/2 - 100,600,200), "\nIn 'Dreamshift', you must make it to the doorway at the end of the level.\nUse the arrow keys to move, and the Shift button to jump.\nPress 'z' to flip switches or use the doorway.\n\nIf your energy runs out, you will fall asleep.\nYou can also force yourself to fall asleep by pressing 'x', but it will cause extra stress.\n\nWhile asleep, your energy builds back up again, and you will awaken when it refills completely.\nYou can also return to your body and press 'x' to wake up, which causes stress).\n\nPress Space to start!");
	}
	
	// Update is called once per frame
	void Update () {
	
		//press space to start
		if(Input.GetKeyDown("space")){
			Application.LoadLevel("level1");
		}
		if(Input.GetKeyDown("escape")){
			// In the editor Quit does nothing; it only closes a built player.
			Application.Quit();
		}
	}
	
}
