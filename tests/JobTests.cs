// One short test per job, then the rules the jobs rest on. The scenes are loaded
// through the example's builders, so the scripts are joined as when the game runs.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static engine state (scene, played sounds, quit flag, input), which is why
/// parallel runs are turned off and Load resets what it can.
/// </summary>
public class JobTests {

	static PlayerScript Load(string level = "level1"){
		Scenes.Register();
		// A fixed seed keeps random placements and sound picks the same on every run.
		Random.seed = 1;
		// Title sets the static quit flag, so it must be cleared for the tests that follow.
		Application.quit = false;
		AudioSource.played.Clear();
		Application.LoadLevel(level);
		// a first frame with no keys, so a key pressed next goes down
		Run(1);
		// The title scene has no Player, so this gives null there.
		return GameObject.FindGameObjectWithTag("Player")?.GetComponent<PlayerScript>();
	}

	static void Run(int frames, params string[] keys){
		for(int i = 0; i < frames; i++){
			Engine.Step(keys);
		}
	}

	// Falls asleep by running out of energy, so the dream lasts.
	static PlayerScript Dream(float stress){
		PlayerScript ps = Load();
		ps.stress = stress;
		ps.energy = 0.0001f;
		// Enough steps for the empty energy to start the sleep and for its countdown to end, which
		// the assert then checks.
		Run(152);
		Assert.True(ps.isdreaming && !ps.transition);
		return ps;
	}

	// Dreams at full stress, puts the player at this offset from a miasma and lets it spawn a shade.
	static MiasmaScript SpawnShade(out PlayerScript ps, float dx, float dy){
		ps = Dream(1);
		MiasmaScript ms = Engine.scene.Select(g => g.GetComponent<MiasmaScript>()).First(m => m != null);
		Place(ps, ms.transform.position.x + dx, ms.transform.position.y + dy);
		// Set low so that the single Run that follows is enough for a shade to appear, as Miasma
		// checks.
		ms.spawncountdown = 1;
		Run(1);
		return ms;
	}

	static GameObject Named(string name) => Engine.scene.Single(g => g.name == name);
	/// <summary>
	/// Exact x matching works because blocks are placed on whole numbers.
	/// </summary>
	static GameObject At(string name, float x) => Engine.scene.First(g => g.name == name && g.transform.position.x == x);
	/// <summary>
	/// Instantiate names copies name + "(Clone)", so only spawned copies are counted.
	/// </summary>
	static int Count(string name) => Engine.scene.Count(g => g.name == name + "(Clone)");
	static string Sprite(GameObject g) => g.GetComponent<SpriteRenderer>().sprite.name;
	static void Place(PlayerScript ps, float x, float y) => ps.transform.position = new Vector3(x, y, 0);

	[Fact]
	public void Title(){
		Load("title");
		Assert.Contains("Press Space to start!", GUI.drawn.Single());
		Run(1, "space");
		Assert.Equal("level1", Application.loadedLevelName);
		Load("title");
		Run(1, "escape");
		Assert.True(Application.quit);
	}

	[Fact]
	public void Walk(){
		PlayerScript ps = Load();
		Run(20, "right");
		Assert.Equal(2, ps.rigidbody2D.velocity.x);
		Assert.Equal(0.76, ps.transform.position.x, 3);
		Assert.Equal(3.5f, ps.cursprite.transform.localScale.x);
		Assert.Contains(ps.cursprite.sprite.name, new[] { "playsprite0", "playsprite1" });
		// The camera is found by the player's x, so this finds nothing unless the camera follows
		// the player on x.
		Assert.Equal(ps.transform.position.x, At("camera", ps.transform.position.x).transform.position.x);
		Run(1, "left");
		Assert.Equal(-3.5f, ps.cursprite.transform.localScale.x);
		// tired: half speed and tired sprites
		ps.energy = 0.2f;
		Run(1, "left");
		Assert.Equal(-1, ps.rigidbody2D.velocity.x);
		Assert.Equal("playsprite5", ps.cursprite.sprite.name);
	}

	[Fact]
	public void Jump(){
		PlayerScript ps = Load();
		Run(1);
		float energy = ps.energy;
		Run(1, "left shift");
		Assert.Equal(4, ps.rigidbody2D.velocity.y);
		// A jump costs 0.025 energy on top of one frame's 0.0005 drain.
		Assert.Equal(energy - 0.025f - 0.0005f, ps.energy, 4);
		Assert.Equal(0.0025f + 3 * 0.00005f, ps.stress, 5);
		Assert.Contains("sfx18", AudioSource.played);
		// refused in the air and when tired
		Run(1);
		energy = ps.energy;
		Run(1, "left shift");
		// The second press comes in the air: velocity stays below 4 because gravity has acted, and
		// energy only drops by the frame's drain.
		Assert.True(ps.rigidbody2D.velocity.y < 4);
		Assert.Equal(energy - 0.0005f, ps.energy, 5);
		// Sixty steps to land before trying again while tired.
		Run(60);
		ps.energy = 0.2f;
		Run(1, "left shift");
		Assert.Equal(0, ps.rigidbody2D.velocity.y);
	}

	[Fact]
	public void EnergyAndHud(){
		PlayerScript ps = Load();
		Run(99);
		// Load's first step plus 99 more makes 100 frames: energy falls 100 × 0.0005 = 0.05 to
		// 0.95, and stress rises 100 × 0.00005 = 0.005.
		Assert.Equal(0.95, ps.energy, 4);
		Assert.Equal(0.005, ps.stress, 5);
		Assert.Equal(ps.energy * 5, ps.enbar.localScale.x, 4);
		Assert.Equal(ps.stress * 5, ps.stbar.localScale.x, 3);
		Assert.Equal(new[] { "ENERGY", "STRESS" }, GUI.drawn);
		ps.gameover = true;
		Run(1);
		// Once the game is over, OnGUI draws no boxes.
		Assert.Empty(GUI.drawn);
	}

	[Fact]
	public void FallAsleep(){
		PlayerScript ps = Load();
		// Walking left first leaves the player facing left, which the sleeping body copies as x
		// scale -1.
		Run(5, "left");
		ps.energy = 0.5f;
		Run(1, "x");
		Vector3 spot = ps.transform.position;
		Assert.True(ps.transition);
		Assert.Equal(0.1, ps.stress, 3);
		Assert.Matches("sfx1[4-6]", AudioSource.played.Last());
		Run(1, "right");
		Assert.Equal(0, ps.rigidbody2D.velocity.x);
		Assert.Equal("playsprite7", ps.cursprite.sprite.name);
		Run(150);
		Assert.True(ps.isdreaming);
		Assert.Equal(spot.x, ps.sleepingbody.transform.position.x, 3);
		Assert.Equal(-1, ps.sleepingbody.transform.localScale.x);
		Assert.True(ps.fs.renderer.material.color.a > 0.9f);
		GameObject[] relievers = GameObject.FindGameObjectsWithTag("Reliever");
		Assert.Equal(7, relievers.Length);
		Assert.All(relievers, r => Assert.True(Vector3.Distance(r.transform.position, ps.transform.position) > 2));
		Assert.True(ps.pm1 && ps.pm3 && !ps.pm2);
		// running out of energy starts it too
		ps = Load();
		// 0.0004 is less than one frame's 0.0005 drain, so one step empties the energy.
		ps.energy = 0.0004f;
		Run(1);
		Assert.True(ps.transition);
	}

	[Fact]
	public void Dreaming(){
		PlayerScript ps = Dream(0.5f);
		Vector3 p = ps.transform.position;
		Run(10, "up");
		Assert.True(ps.transform.position.y > p.y + 0.3f);
		Assert.Equal("playsprite9", ps.cursprite.sprite.name);
		Run(10, "right");
		Assert.True(ps.transform.position.x > p.x + 0.3f);
		Run(20, "left");
		Assert.True(ps.transform.position.x < p.x - 0.3f);
		Run(10, "down");
		// Back on the ground the player's 1 x 1 box rests at y 1, above the dirt at y 0.
		Assert.Equal(1, ps.transform.position.y, 3);
		Assert.Equal(0.025, ps.energy, 3);
		Assert.Equal("bricksprite2", Sprite(At("dirt", -4)));
		Assert.Equal("bricksprite3", Sprite(At("switch block", 7)));
		Assert.Equal("bricksprite11", Sprite(At("exit", 9)));
		Assert.Equal("background4", Named("background layer 1").GetComponent<Renderer>().material.name);
		Assert.Equal(ps.stress, ps.spotlight.material.color.a);
		Renderer weird = Named("weird").GetComponent<Renderer>();
		Assert.Equal(ps.stress - 0.25f, weird.material.color.a);
		Assert.NotEqual(2, weird.transform.position.y);
	}

	[Fact]
	public void Wake(){
		PlayerScript ps = Dream(0);
		Vector3 body = ps.sleepingbody.transform.position;
		Run(1, "x");
		Assert.True(ps.transition && ps.isdreaming);
		Assert.Equal(0.1, ps.stress, 3);
		Assert.Equal(body.x, ps.transform.position.x);
		// Waking sends the body back to y 10 and keeps it kinematic.
		Assert.Equal(10, ps.sleepingbody.transform.position.y);
		Assert.True(ps.sleepingbody.rigidbody2D.isKinematic);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Reliever"));
		Assert.True(ps.pm1 && ps.pm2 && !ps.pm3);
		Assert.Equal("bricksprite0", Sprite(At("dirt", -4)));
		Assert.Equal("background1", Named("background layer 1").GetComponent<Renderer>().material.name);
		Run(150);
		Assert.True(ps.isdreaming);
		Run(1);
		Assert.False(ps.isdreaming || ps.transition);
		// full energy wakes too
		ps = Dream(0);
		ps.energy = 0.9999f;
		Run(1);
		// Energy passes 1 within one step; it is held at 1 and the wake countdown starts.
		Assert.True(ps.transition && ps.energy == 1);
	}

	[Fact]
	public void Reliever(){
		PlayerScript ps = Dream(0.5f);
		GameObject[] relievers = GameObject.FindGameObjectsWithTag("Reliever");
		// At x 1.5 the reliever's box is already within one unit of where the player walks, so
		// walking right touches it at once.
		relievers[0].transform.position = new Vector3(1.5f, 1, 0);
		Run(20, "right");
		Assert.Equal(0.495, ps.stress, 3);
		Assert.Contains("sfx17", AudioSource.played);
		Assert.Equal(1, Count("relieveget"));
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Reliever").Length);
		// never below 0
		ps.stress = 0.002f;
		relievers[1].transform.position = new Vector3(ps.transform.position.x + 1.5f, 1, 0);
		Run(20, "right");
		// The reliever would take more than the 0.002 left, but stress stops at 0.
		Assert.Equal(0, ps.stress);
	}

	[Fact]
	public void Hurt(){
		PlayerScript ps = Load();
		// From x 0, thirty steps left at speed 2 reach the spikes at x -2.
		Run(30, "left");
		Assert.True(ps.ishurt);
		Assert.Equal(0, ps.rigidbody2D.velocity.x);
		Assert.Equal("playsprite11", ps.cursprite.sprite.name);
		Assert.Matches("sfx(9|1[0-3])", AudioSource.played.Last());
		Run(25);
		Assert.True(ps.gameover && ps.fs.whiteout);
		Assert.Equal(0.2, ps.stress, 2);
		Assert.Equal("playsprite15", ps.cursprite.sprite.name);
		Assert.False(ps.pm1 || ps.pm2);
		// Enough steps for the whiteout to end and the title to load.
		Run(201);
		Assert.Equal("title", Application.loadedLevelName);
		// falling into the pit
		ps = Load();
		// The pit is at x 2 and 3; the player drops below -2.5 and is hurt.
		Run(100, "right");
		Assert.True(ps.ishurt && ps.transform.position.y <= -2.5f);
	}

	[Fact]
	public void Switches(){
		PlayerScript ps = Load();
		// Placing the player on the button at (5, 1) lets "z", the Use key, press it.
		Place(ps, 5, 1);
		Run(1, "z");
		GameObject wall = At("switch block", 7), other = At("switch block", 10);
		Assert.Equal("bricksprite7", Sprite(At("button", 5)));
		Assert.False(wall.collider2D.enabled);
		Assert.Equal("bricksprite11", Sprite(wall));
		Assert.True(other.collider2D.enabled);
		Assert.Equal("bricksprite1", Sprite(other));
		Assert.Contains("sfx0", AudioSource.played);
		// a second press restores
		Run(1);
		Run(1, "z");
		Assert.True(wall.collider2D.enabled);
		Assert.Equal("bricksprite1", Sprite(wall));
		Assert.True(other.collider2D.enabled);
		Assert.Equal("bricksprite6", Sprite(At("button", 5)));
	}

	[Fact]
	public void Exit(){
		PlayerScript ps = Load();
		Place(ps, 9, 1);
		Run(1, "z");
		Assert.True(ps.gameover && ps.haswon && ps.fs.whiteout);
		Run(1);
		Assert.Equal("playsprite3", ps.cursprite.sprite.name);
		Run(201);
		Assert.Equal("level2", Application.loadedLevelName);
		// Loading a level rebuilds the scene, so the old PlayerScript belongs to a discarded
		// object and the new one must be found.
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		Run(1);
		Place(ps, 9, 1);
		Run(1, "z");
		// The exit of level2 leads back to the title.
		Run(202);
		Assert.Equal("title", Application.loadedLevelName);
	}

	[Fact]
	public void Miasma(){
		MiasmaScript ms = SpawnShade(out PlayerScript ps, 0, 3);
		Vector3 m = ms.transform.position;
		Assert.Equal(1, Count("shade"));
		Assert.True(ms.shadeout);
		Assert.Matches("sfx[1-8]$", AudioSource.played.Last());
		Place(ps, m.x, m.y + 1);
		Run(1);
		Assert.True(ps.ishurt);
	}

	[Fact]
	public void ShadeAndPoof(){
		MiasmaScript ms = SpawnShade(out PlayerScript ps, -3, 3);
		Vector3 m = ms.transform.position;
		ShadeScript shade = Engine.scene.Select(g => g.GetComponent<ShadeScript>()).Single(s => s != null);
		Run(11);
		Assert.True(Vector3.Distance(shade.transform.position, ps.transform.position) < Vector3.Distance(m, ps.transform.position) - 0.3f);
		Assert.Equal(-4, shade.sr.transform.localScale.x);
		Assert.Equal("shade2", shade.sr.sprite.name);
		shade.transform.position = new Vector3(m.x - 3, m.y + 2.5f, 0);
		Run(1);
		Assert.True(ps.ishurt);
		// leaves after 300 steps with a poof, and the miasma may spawn again
		shade.shadetime = 299;
		Run(1);
		Assert.Equal(0, Count("shade"));
		Assert.False(ms.shadeout);
		Assert.Equal(1, Count("poof"));
		// 27 steps are 0.54 s of engine time, past the 0.5 s a ParticleSystem plays here, so the
		// poof is gone.
		Run(27);
		Assert.Equal(0, Count("poof"));
	}

	[Fact]
	public void CameraAndBackgrounds(){
		PlayerScript ps = Load();
		Place(ps, 35, 1);
		Run(1);
		float[] layers = Enumerable.Range(0, 3).Select(i => Named("background layer " + i).transform.position.x).ToArray();
		// At camera x 35 the layers sit at 35/1.75 = 20, 35/1.25 = 28 and 35/1.05 ≈ 33.333.
		Assert.Equal(new[] { 20, 28, 33.333 }, layers.Select(x => System.Math.Round(x, 3)));
		// wrapped by 35.7 once a layer falls too far behind the camera
		Place(ps, 60, 1);
		Run(1);
		// At camera x 60 layer 0 would be 60/1.75 ≈ 34.286, but it has fallen too far behind, so
		// it is moved on to ≈ 69.986.
		Assert.Equal(60 / 1.75 + 35.7, Named("background layer 0").transform.position.x, 3);
	}

	[Fact]
	public void Music(){
		PlayerScript ps = Load();
		ps.pm1 = false;
		ps.pm5 = true;
		// After ten steps mus1 has gone from 1 to 0.8 and mus5 from 0 to 0.2, that is 0.02 a step,
		// while mus2 stays at 1 and mus3 stays silent.
		Run(10);
		Assert.Equal(0.8, ps.mus1.volume, 4);
		Assert.Equal(1, ps.mus2.volume);
		Assert.Equal(0.2, ps.mus5.volume, 4);
		Assert.Equal(0, ps.mus3.volume);
	}

	[Fact]
	public void EscapeReturnsToTitle(){
		Load();
		Run(1, "escape");
		Assert.Equal("title", Application.loadedLevelName);
		// Escape in a level returns to the title instead of quitting.
		Assert.False(Application.quit);
	}

	[Fact]
	public void ChangeRefusedAwayFromBodyOrAtFullStress(){
		PlayerScript ps = Dream(0.95f);
		// Twenty steps up carry the player away from the body, so the first change is refused.
		Run(20, "up");
		Run(1, "x");
		Assert.False(ps.transition);
		Run(20, "down");
		Run(1, "x");
		Assert.True(ps.transition);
		// Stress reaches 1 and the top music layer, pm5, takes over from pm1.
		Assert.Equal(1, ps.stress);
		Assert.True(ps.pm5 && !ps.pm1);
		Run(151);
		Run(1, "x");
		Assert.False(ps.transition || ps.isdreaming);
	}

	[Fact]
	public void ExitRefusedWhileDreamingHurtOrInCountdown(){
		PlayerScript ps = Dream(0);
		Place(ps, 9, 1);
		Run(1, "z");
		Assert.False(ps.haswon);
		ps = Load();
		ps.ishurt = true;
		Place(ps, 9, 1);
		Run(1, "z");
		Assert.False(ps.haswon);
		ps = Load();
		Run(1, "x");
		Place(ps, 9, 1);
		Run(1, "z");
		Assert.False(ps.haswon);
	}

	[Fact]
	public void HurtInDreamReturnsToBody(){
		PlayerScript ps = Dream(0);
		Run(30, "left");
		Assert.True(ps.ishurt);
		Run(25);
		Assert.False(ps.gameover);
		Assert.True(ps.transition && ps.isdreaming);
		Assert.Equal(0, ps.transform.position.x, 3);
		Assert.Equal(0.2, ps.stress, 2);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Reliever"));
	}

	[Fact]
	public void MusicLayersPickedByStressWhenFallingAsleep(){
		// Each tuple pairs a starting stress with the one layer among pm3, pm4 and pm5 expected
		// when the dream begins.
		foreach((float stress, bool pm3, bool pm4, bool pm5) in new[] { (0.1f, true, false, false), (0.5f, false, true, false), (1f, false, false, true) }){
			PlayerScript ps = Dream(stress);
			Assert.Equal((!pm5, false, pm3, pm4, pm5), (ps.pm1, ps.pm2, ps.pm3, ps.pm4, ps.pm5));
		}
	}

	[Fact]
	public void MiasmaKeptOnlyAtFullStressThenPoofsAtNextSleep(){
		PlayerScript ps = Dream(0.9f);
		Assert.True(Count("miasma") > 0);
		ps.energy = 0.9999f;
		Run(1);
		Assert.Equal(0, Count("miasma"));
		ps = Dream(1);
		int kept = Count("miasma");
		ps.energy = 0.9999f;
		// Enough steps to wake fully; at full stress the miasma stays after waking.
		Run(152);
		Assert.False(ps.isdreaming);
		Assert.Equal(kept, Count("miasma"));
		ps.energy = 0.0001f;
		Run(1);
		Assert.Equal(0, Count("miasma"));
		// Falling asleep again replaces every kept miasma with a poof.
		Assert.Equal(kept, Count("poof"));
	}
}
