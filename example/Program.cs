// The host's part: loads the title, then reads lines of "frames keys..." from standard input,
// runs those frames with the keys held, and prints what a player would see.
using System;
using System.Linq;
using UnityEngine;

// Register has to run before any LoadLevel, because Engine.Load calls the builder stored under the
// level name, and a name not yet in Engine.levels throws KeyNotFoundException.
Scenes.Register();
// No step is running yet, so Engine.running is false and the title is built at once rather than at
// the end of a frame.
Application.LoadLevel("title");
Show();
string line;
while(!Application.quit && (line = Console.ReadLine()) != null){
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	// Blank lines and lines whose first word is not a whole number are skipped, so "go right" runs
	// nothing and prints nothing.
	if(words.Length == 0 || !int.TryParse(words[0], out int frames)){
		continue;
	}
	// "shift" is accepted as short for "left shift", the key Input binds to Jump; "30 right shift"
	// holds "right" and "left shift" for 30 frames.
	string[] keys = words.Skip(1).Select(k => k == "shift" ? "left shift" : k).ToArray();
	for(int i = 0; i < frames && !Application.quit; i++){
		// Every frame of a batch holds the same keys, so GetKeyDown is true only on the batch's
		// first frame, and only if the previous batch did not hold that key.
		Engine.Step(keys);
	}
	Show();
}

static string At(Vector3 p) => $"({p.x:0.00}, {p.y:0.00})";

static string Look(GameObject g){
	Renderer r = g.GetComponent<Renderer>();
	// A sprite renderer is shown by its sprite's name, any other renderer by its material's name
	// and alpha, and an object with no renderer by its name alone.
	string look = r is SpriteRenderer sr ? " " + sr.sprite.name : r != null ? $" {r.material.name} alpha {r.material.color.a:0.00}" : "";
	string scale = g.transform.localScale.x != 1 ? $" scale {g.transform.localScale.x:0.00}" : "";
	string collider = g.collider2D != null ? (g.collider2D.enabled ? " solid" : " passable") : "";
	return g.name + scale + look + collider;
}

static void Show(){
	Console.WriteLine($"== {Application.loadedLevelName}, frame {Engine.frame}{(Application.quit ? ", quit" : "")}");
	foreach(string box in GUI.drawn){
		Console.WriteLine("box: " + box.Trim().Replace("\n", "\n     "));
	}
	GameObject player = GameObject.FindGameObjectWithTag("Player");
	if(player != null){
		PlayerScript ps = player.GetComponent<PlayerScript>();
		Vector2 v = player.rigidbody2D.velocity;
		Console.WriteLine($"player {At(player.transform.position)} velocity ({v.x:0.00}, {v.y:0.00}) energy {ps.energy:0.0000} stress {ps.stress:0.0000}"
			+ (ps.isdreaming ? " dreaming" : " awake") + (ps.transition ? $" countdown {ps.transtime}" : "") + (ps.ishurt ? " hurt" : "")
			+ (ps.gameover ? " game over" : "") + (ps.haswon ? " won" : "") + $" facing {(ps.faceright ? "right" : "left")} sprite {ps.cursprite.sprite.name}");
		Console.WriteLine("music " + string.Join(" ", new[] { ps.mus1, ps.mus2, ps.mus3, ps.mus4, ps.mus5 }.Select(m => m.volume.ToString("0.00"))));
		Console.WriteLine($"relievers {GameObject.FindGameObjectsWithTag("Reliever").Length}, miasma {Engine.scene.Count(g => g.GetComponent<MiasmaScript>() != null)}, shades {Engine.scene.Count(g => g.GetComponent<ShadeScript>() != null)}");
		// Objects that look alike are shown on one line with their positions.
		foreach(IGrouping<string, GameObject> same in Engine.scene.Where(g => g != player && g.tag != "Reliever" && g.GetComponent<AudioSource>() == null).GroupBy(Look)){
			Console.WriteLine($"  {same.Key} at {string.Join(" ", same.Select(g => At(g.transform.position)))}");
		}
	}
	if(AudioSource.played.Count > 0){
		Console.WriteLine("sounds: " + string.Join(" ", AudioSource.played));
		// Cleared after printing so that each sound is reported once.
		AudioSource.played.Clear();
	}
}
