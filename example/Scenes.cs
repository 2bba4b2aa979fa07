// The host's part: the scenes Unity would load, with the values its inspector would set.
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds every scene in code: Register stores a builder per level name, and each GameObject made
/// here joins Engine.scene unless it is a prefab, which Instantiate copies later.
/// </summary>
public static class Scenes {

	public static void Register(){
		Engine.levels["title"] = () => new GameObject("title").AddComponent<TitleScript>();
		// Both levels have the same layout; the number only reaches FlashScript.level.
		Engine.levels["level1"] = () => Level(1);
		Engine.levels["level2"] = () => Level(2);
	}

	// Blank placeholders for art and sound, named as name0, name1, ...
	static T[] Art<T>(string name, int count) where T : Object, new() {
		// Art<AudioClip>("sfx", 19) gives clips named sfx0 to sfx18, the names that the printed
		// sound list and the tests look for.
		return Enumerable.Range(0, count).Select(i => new T { name = name + i }).ToArray();
	}

	static GameObject Make(string name, float x, float y, string tag = "Untagged", bool prefab = false){
		// With prefab true the object stays out of Engine.scene, so it gets no script calls and no
		// tag search finds it until Instantiate copies it.
		GameObject g = new GameObject(name, prefab);
		g.tag = tag;
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	// A renderer with its own material, clear at first.
	static Renderer Overlay(GameObject g){
		Renderer r = g.AddComponent<Renderer>();
		// Every overlay gets a new Material, so fading one overlay's alpha cannot change
		// another's.
		r.material = new Material { name = g.name, color = new Color(1, 1, 1, 0) };
		return r;
	}

	static GameObject Particles(string name){
		GameObject g = Make(name, 0, 0, prefab: true);
		g.AddComponent<ParticleSystem>();
		g.AddComponent<ParticleScript>();
		return g;
	}

	static void Block(PlayerScript ps, string name, int type, float x, float y, int id = 0){
		GameObject g = Make(name, x, y, type == 1 ? "SwitchBlocks" : "Untagged");
		g.AddComponent<Collider2D>();
		// The array maps block type to the starting sprite index: type 0 gives bricksprite0, 1
		// gives bricksprite1, 2 gives bricksprite6, 3 gives bricksprite0 and 4 gives bricksprite5;
		// the button, type 2, starts as bricksprite6.
		g.AddComponent<SpriteRenderer>().sprite = ps.bricksprite[new[] { 0, 1, 6, 0, 5 }[type]];
		BlockScript b = g.AddComponent<BlockScript>();
		b.blocktype = type;
		b.switchid = id;
		// Only switch blocks (type 1) start with switchstate true.
		b.switchstate = type == 1;
	}

	// Ground from x -4 to 10 with a pit at 2 and 3, spikes at -2, a button at 5, the switch
	// block (id 1) at 7 before the exit at 9, and a switch block of id 2 at 10.
	public static void Level(int level){
		// Every collider is a 1 x 1 box, so at y 1 the player rests on the ground row at y 0.
		GameObject player = Make("player", 0, 1, "Player");
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<Collider2D>();
		PlayerScript ps = player.AddComponent<PlayerScript>();
		ps.cursprite = player.AddComponent<SpriteRenderer>();
		ps.playsprite = Art<Sprite>("playsprite", 16);
		ps.cursprite.sprite = ps.playsprite[0];
		ps.bricksprite = Art<Sprite>("bricksprite", 12);
		ps.backgrounds = Art<Material>("background", 6);
		ps.sfx = Art<AudioClip>("sfx", 19);
		ps.shade1 = new Sprite { name = "shade1" };
		ps.shade2 = new Sprite { name = "shade2" };
		ps.levelleft = -4;
		ps.levelright = 10;

		// The body waits at y 10, away from the level, and being kinematic it is skipped by the
		// physics step.
		ps.sleepingbody = Make("body", 0, 10);
		ps.sleepingbody.AddComponent<Rigidbody2D>().isKinematic = true;
		ps.sleepingbody.AddComponent<Collider2D>();
		GameObject flash = Make("flash", 0, 0);
		Overlay(flash);
		ps.fs = flash.AddComponent<FlashScript>();
		ps.fs.level = level;
		ps.enbar = Make("energy bar", -5, 6).transform;
		ps.stbar = Make("stress bar", 5, 6).transform;
		// Width 5 is the bar at full energy: the tests expect the bar's x scale to be energy times
		// 5.
		ps.enbar.localScale = new Vector3(5, 1, 1);
		ps.spotlight = Overlay(Make("spotlight", 0, 0));
		GameObject music = Make("music", 0, 0);
		// All five sources sit on one object; volume is clamped to 0..1, and only the first two
		// start audible.
		AudioSource[] mus = Enumerable.Range(0, 5).Select(i => music.AddComponent<AudioSource>()).ToArray();
		mus[0].volume = mus[1].volume = 1;
		ps.mus1 = mus[0];
		ps.mus2 = mus[1];
		ps.mus3 = mus[2];
		ps.mus4 = mus[3];
		ps.mus5 = mus[4];

		// The miasma, shade, particle and reliever objects are prefabs, kept out of the scene and
		// only copied when spawned.
		ps.miasma = Make("miasma", 0, 0, prefab: true);
		ps.miasma.AddComponent<MiasmaScript>();
		ps.shade = Make("shade", 0, 0, prefab: true);
		ps.shade.AddComponent<SpriteRenderer>().sprite = ps.shade1;
		ps.shade.AddComponent<ShadeScript>();
		ps.poof = Particles("poof");
		ps.relieveget = Particles("relieveget");
		ps.reliever = Make("reliever", 0, 0, "Reliever", true);
		ps.reliever.AddComponent<Collider2D>();

		GameObject cam = Make("camera", 0, 2);
		cam.AddComponent<CameraScript>().player = player.transform;
		for(int i = 0; i < 3; i++){
			GameObject bg = Make("background layer " + i, 0, 2);
			bg.AddComponent<Renderer>().material = ps.backgrounds[i];
			BackgroundScript bs = bg.AddComponent<BackgroundScript>();
			bs.bglayer = i;
			bs.cam = cam.transform;
		}
		GameObject weird = Make("weird", 0, 2);
		Overlay(weird);
		WeirdScript ws = weird.AddComponent<WeirdScript>();
		ws.cam = cam.transform;
		ws.ps = ps;

		// Ground from -4 to 10 leaving out 2 and 3 gives 13 dirt blocks and a two-wide pit.
		for(int x = -4; x <= 10; x++){
			if(x != 2 && x != 3){
				Block(ps, "dirt", 0, x, 0);
			}
		}
		GameObject spikes = Make("spikes", -2, 1, "Spikes");
		spikes.AddComponent<Collider2D>();
		// The button's id 1 matches the switch block at 7; the block at 10 has id 2, so pressing
		// this button leaves it alone.
		Block(ps, "button", 2, 5, 1, 1);
		Block(ps, "switch block", 1, 7, 1, 1);
		Block(ps, "exit", 4, 9, 1);
		Block(ps, "switch block", 1, 10, 1, 2);
	}
}
