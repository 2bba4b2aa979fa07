// Stand-in for Unity's UnityEngine: the engine's own work (scene, frame loop, simple physics, input,
// level loading) and the static classes the game's scripts call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float step = 0.02f;
		public static List<GameObject> scene = new List<GameObject>();
		// The host registers a builder for each level name, as Unity's build settings list the scenes.
		public static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		public static float time;
		public static int frame;
		internal static List<GameObject> destroyed = new List<GameObject>();
		internal static string pending;
		internal static bool running;
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

		public static void Load(string name){
			scene.Clear();
			destroyed.Clear();
			started.Clear();
			touching.Clear();
			Physics2D.ignored.Clear();
			GUI.drawn.Clear();
			Application.loadedLevelName = name;
			levels[name]();
		}

		// Runs one fixed step of 0.02 s with these keys held, in Unity's order.
		public static void Step(params string[] keys){
			Input.Hold(keys);
			running = true;
			List<GameObject> live = new List<GameObject>(scene);
			List<MonoBehaviour> scripts = live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			Call(scripts.Where(started.Add).ToList(), "Start");
			Call(scripts, "FixedUpdate");
			Physics(live);
			Call(scripts, "Update");
			GUI.drawn.Clear();
			Call(scripts, "OnGUI");
			scene.RemoveAll(destroyed.Contains);
			destroyed.Clear();
			running = false;
			time += step;
			frame++;
			if(pending != null){
				string name = pending;
				pending = null;
				Load(name);
			}
		}

		// Scripts' methods are called by name, private ones too, as Unity does.
		static void Call(IEnumerable<MonoBehaviour> scripts, string method, params object[] args){
			foreach(MonoBehaviour s in scripts){
				MethodInfo m = s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				m?.Invoke(s, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		static void Physics(List<GameObject> live){
			HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)>();
			foreach(GameObject g in live){
				Rigidbody2D rb = g.rigidbody2D;
				if(rb == null || rb.isKinematic){
					continue;
				}
				Vector2 v = new Vector2(rb.velocity.x + Physics2D.gravity.x * step, rb.velocity.y + Physics2D.gravity.y * step);
				if(Move(g, live, v.x * step, 0, now)){
					v.x = 0;
				}
				if(Move(g, live, 0, v.y * step, now)){
					v.y = 0;
				}
				rb.velocity = v;
			}
			foreach((GameObject a, GameObject b) in now){
				if(!touching.Contains((a, b))){
					Call(a.components.OfType<MonoBehaviour>(), "OnCollisionEnter2D", new Collision2D { gameObject = b });
					Call(b.components.OfType<MonoBehaviour>(), "OnCollisionEnter2D", new Collision2D { gameObject = a });
				}
			}
			touching = now;
		}

		// Moves along one axis; a move into an enabled collider that is not ignored stops flush
		// against the nearest one. True when it stopped.
		static bool Move(GameObject g, List<GameObject> live, float dx, float dy, HashSet<(GameObject, GameObject)> now){
			if(dx == 0 && dy == 0){
				return false;
			}
			Vector3 p = g.transform.position;
			p.x += dx;
			p.y += dy;
			Collider2D c = g.collider2D;
			int dir = System.Math.Sign(dx + dy);
			float stop = float.NaN;
			foreach(GameObject o in live){
				Collider2D oc = o.collider2D;
				if(o == g || c == null || !c.enabled || oc == null || !oc.enabled || Physics2D.ignored.Contains((c, oc))){
					continue;
				}
				Vector3 q = o.transform.position;
				if(System.Math.Abs(p.x - q.x) < 1 && System.Math.Abs(p.y - q.y) < 1){
					now.Add((g, o));
					float flush = (dx != 0 ? q.x : q.y) - dir;
					if(float.IsNaN(stop) || (flush - stop) * dir < 0){
						stop = flush;
					}
				}
			}
			if(!float.IsNaN(stop)){
				if(dx != 0){
					p.x = stop;
				}
				else{
					p.y = stop;
				}
			}
			g.transform.position = p;
			return !float.IsNaN(stop);
		}
	}

	public static class Input {
		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> before = new HashSet<string>();
		// The project's button bindings, as the title screen names them.
		static Dictionary<string, string> buttons = new Dictionary<string, string> { { "Jump", "left shift" }, { "Use", "z" }, { "Change", "x" } };

		internal static void Hold(string[] keys){
			before = held;
			held = new HashSet<string>(keys);
		}

		public static bool GetKeyDown(string key) => held.Contains(key) && !before.Contains(key);
		public static bool GetButtonDown(string button) => GetKeyDown(buttons[button]);

		public static float GetAxis(string axis){
			string plus = axis == "Horizontal" ? "right" : "up";
			string minus = axis == "Horizontal" ? "left" : "down";
			return (held.Contains(plus) ? 1 : 0) - (held.Contains(minus) ? 1 : 0);
		}
	}

	public static class Application {
		public static string loadedLevelName;
		// Set by Quit, for the host to read.
		public static bool quit;

		// Within a frame the load waits for the frame's end; from the host it happens at once.
		public static void LoadLevel(string name){
			if(Engine.running){
				Engine.pending = name;
			}
			else{
				Engine.Load(name);
			}
		}

		public static void Quit(){
			quit = true;
		}
	}

	public static class GUI {
		// The boxes drawn this frame, for the host to show.
		public static List<string> drawn = new List<string>();

		public static void Box(Rect position, string text){
			drawn.Add(text);
		}
	}

	public static class Screen {
		public const int width = 800;
		public const int height = 600;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2){
			ignored.Add((collider1, collider2));
			ignored.Add((collider2, collider1));
		}
	}
}
