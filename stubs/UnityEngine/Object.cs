// Stand-in for Unity's UnityEngine: objects, components and GameObjects, only the members the
// game's scripts and the example host call. No rendering and no real audio.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies a prefab and its components into the running scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			GameObject prefab = (GameObject)original;
			GameObject copy = new GameObject(prefab.name + "(Clone)");
			copy.tag = prefab.tag;
			copy.transform.position = position;
			copy.transform.localScale = prefab.transform.localScale;
			foreach(Component c in prefab.components){
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			return copy;
		}

		// The object leaves the scene at the end of the frame.
		public static void DestroyObject(Object obj){
			Engine.destroyed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform = new Transform();
		public List<Component> components = new List<Component>();
		public float born = Engine.time;

		// A prefab is kept out of the scene: no Start or Update, not found by tag.
		public GameObject(string name, bool prefab = false){
			this.name = name;
			if(!prefab){
				Engine.scene.Add(this);
			}
		}

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new(){
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() where T : Component => gameObject.components.OfType<T>().ToArray();
		// There is no hierarchy here: an object stands for its own children.
		public T GetComponentInChildren<T>() where T : Component => GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// No rotation here, so a translation adds to the position.
		public void Translate(Vector3 translation){
			position = position + translation;
		}
	}

	// Every collider is a 1 x 1 box centred on its object.
	public class Collider2D : Behaviour {
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	// Art and sound are blank placeholders that carry only a name.
	public class Sprite : Object {
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		// The clips played, for the host to show; the host clears it.
		public static List<string> played = new List<string>();
		float level;

		public float volume {
			get => level;
			set => level = System.Math.Clamp(value, 0f, 1f);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position){
			played.Add(clip.name);
		}
	}

	// Plays for duration seconds of engine time after its object entered the scene.
	public class ParticleSystem : Component {
		public float duration = 0.5f;
		public bool isPlaying => Engine.time - gameObject.born < duration;
	}
}
