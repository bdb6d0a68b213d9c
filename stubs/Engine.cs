// A stand-in of the engine (UnityEngine), our own code: objects, components, the frame loop, scenes,
// input, time, chance, layers, and sound, animator, particles, gizmos and UI text, which print a line or
// hold a value. It leaves out rendering, the editor, assets, parenting and all that nothing here calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static List<GameObject> Objects = new List<GameObject> ();

		public string name;

		/// <summary>
		/// The object stops at once and its OnDisable runs; it is dropped at the frame's end.
		/// </summary>
		public static void Destroy (Object obj)
		{
			var Target = (GameObject) obj;
			Target.SetActive (false);
			Target.Destroyed = true;
		}

		/// <summary>
		/// New components with the original's public fields and properties; a reference to the original
		/// or one of its components points at the clone's.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var From = (GameObject) original;
			var To = new GameObject (From.name + "(Clone)") { layer = From.layer, activeSelf = From.activeSelf };
			To.transform.position = position;
			To.transform.rotation = rotation;
			To.transform.localScale = From.transform.localScale;
			From.Components.ForEach (c => To.AddComponent (c.GetType ()));
			Func<object, object> Map = v => v == From ? To : v is Component k && k.gameObject == From ? To.Components[From.Components.IndexOf (k)] : v;
			for (int i = 0; i < From.Components.Count; i++)
			{
				foreach (var f in From.Components[i].GetType ().GetFields ())
				{
					f.SetValue (To.Components[i], Map (f.GetValue (From.Components[i])));
				}
				foreach (var p in From.Components[i].GetType ().GetProperties ().Where (p => p.CanWrite))
				{
					p.SetValue (To.Components[i], Map (p.GetValue (From.Components[i])));
				}
			}
			return To;
		}

		public static T[] FindObjectsOfType<T> () => Objects.Where (o => o.activeSelf).SelectMany (o => o.Components).OfType<T> ().ToArray ();
	}

	public class GameObject : Object
	{
		internal List<Component> Components = new List<Component> ();
		internal bool Destroyed;

		public int layer;
		public Transform transform = new Transform ();
		public bool activeSelf { get; internal set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			Objects.Add (this);
		}

		public static GameObject Find (string name) => Objects.FirstOrDefault (o => o.activeSelf && o.name == name);

		public void SetActive (bool value)
		{
			if (activeSelf != value && !Destroyed)
			{
				activeSelf = value;
				Components.ForEach (c => Application.Enable (c, value));
			}
		}

		public T AddComponent<T> () where T : Component => (T) AddComponent (typeof (T));

		internal Component AddComponent (Type type)
		{
			var Made = (Component) Activator.CreateInstance (type);
			Made.gameObject = this;
			Components.Add (Made);
			return Made;
		}

		public T GetComponent<T> () => Components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// Calls the named method, public or not, on each component that has it.
		/// </summary>
		public void SendMessage (string methodName, object value = null) => Components.ToList ().ForEach (c => c.Send (methodName, value));
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public Collider2D collider2D => GetComponent<Collider2D> ();

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		/// <summary>
		/// Every object is a root, so this looks on the object itself.
		/// </summary>
		public T GetComponentInParent<T> () => GetComponent<T> ();

		internal void Send (string message, object value = null)
		{
			var Method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Method?.Invoke (this, Method.GetParameters ().Length == 0 ? null : new[] { value });
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Matrix4x4 localToWorldMatrix => new Matrix4x4 (position, rotation, localScale);
	}

	public static class Application
	{
		/// <summary>
		/// One builder a scene, in build order, where the engine has its scene files.
		/// </summary>
		public static List<Action> levels = new List<Action> ();

		public static int loadedLevel { get; private set; }

		static int? Pending;
		static bool InFrame;
		static HashSet<Component> Enabled = new HashSet<Component> ();
		static HashSet<Component> Started = new HashSet<Component> ();

		/// <summary>
		/// Carried out at the frame's end, or at once when asked outside a frame.
		/// </summary>
		public static void LoadLevel (int index)
		{
			Pending = index;
			if (!InFrame)
			{
				Load ();
			}
		}

		static void Load ()
		{
			var Index = Pending.Value;
			Pending = null;
			if (Index < 0 || Index >= levels.Count)
			{
				Console.WriteLine ("No scene " + Index);
				return;
			}
			Object.Objects.ToList ().ForEach (Object.Destroy);
			Object.Objects.Clear ();
			loadedLevel = Index;
			Console.WriteLine ("Scene " + Index + " loaded");
			levels[Index] ();
		}

		/// <summary>
		/// Runs one frame with the named inputs held: "Jump", "Mouse0", "Horizontal=-1".
		/// </summary>
		public static void RunFrame (params string[] held)
		{
			Input.Hold (held);
			InFrame = true;
			foreach (var c in Live ().Where (Started.Add))
			{
				Enable (c, true);
				c.Send ("Start");
			}
			Each ("FixedUpdate");
			Physics2D.Step ();
			Each ("Update");
			Each ("LateUpdate");
			Object.Objects.RemoveAll (o => o.Destroyed);
			InFrame = false;
			if (Pending != null)
			{
				Load ();
			}
		}

		/// <summary>
		/// The components active at the call, each skipped once its object stops.
		/// </summary>
		static IEnumerable<Component> Live () => Object.FindObjectsOfType<Component> ().Where (c => c.gameObject.activeSelf);

		static void Each (string message)
		{
			foreach (var c in Live ())
			{
				c.Send (message);
			}
		}

		internal static void Enable (Component c, bool on)
		{
			if (on ? Enabled.Add (c) : Enabled.Remove (c))
			{
				c.Send (on ? "OnEnable" : "OnDisable");
			}
		}
	}

	public static class Input
	{
		static Dictionary<string, float> Held = new Dictionary<string, float> ();
		static Dictionary<string, float> Before = Held;

		internal static void Hold (string[] names)
		{
			Before = Held;
			Held = names.Select (n => n.Split ('=')).ToDictionary (p => p[0], p => p.Length > 1 ? float.Parse (p[1], CultureInfo.InvariantCulture) : 1);
		}

		public static bool GetButton (string buttonName) => Held.ContainsKey (buttonName);

		public static bool GetButtonDown (string buttonName) => GetButton (buttonName) && !Before.ContainsKey (buttonName);

		public static float GetAxis (string axisName) => Held.GetValueOrDefault (axisName);

		public static bool GetMouseButton (int button) => GetButton ("Mouse" + button);
	}

	public static class Time
	{
		public static float deltaTime => 0.02f;
	}

	public static class Random
	{
		static System.Random Draw = new System.Random (0);

		public static void InitState (int seed) => Draw = new System.Random (seed);

		public static float Range (float min, float max) => min + (float) Draw.NextDouble () * (max - min);

		public static Vector2 insideUnitCircle => Quaternion.Euler (0, 0, Range (0, 360)) * new Vector3 ((float) Math.Sqrt (Range (0, 1)), 0, 0);
	}

	/// <summary>
	/// A name gets the next free layer on first use; 0 is "Default".
	/// </summary>
	public static class LayerMask
	{
		static List<string> Names = new List<string> { "Default" };

		public static int NameToLayer (string layerName)
		{
			if (!Names.Contains (layerName))
			{
				Names.Add (layerName);
			}
			return Names.IndexOf (layerName);
		}

		public static int GetMask (params string[] layerNames) => layerNames.Aggregate (0, (Mask, n) => Mask | 1 << NameToLayer (n));
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public float volume = 1;

		public void Play () => Print ("plays", 1);

		public void Stop () => Print ("stops", 1);

		public void PlayOneShot (AudioClip clip, float volumeScale) => Print ("plays " + clip.name + " once", volumeScale);

		void Print (string what, float scale) => Console.WriteLine (gameObject.name + " " + what + " at volume " + (volume * scale).ToString ("0.##"));
	}

	/// <summary>
	/// Prints a bool when its value changes.
	/// </summary>
	public class Animator : Component
	{
		Dictionary<string, bool> Bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			if (Bools.GetValueOrDefault (name) != value)
			{
				Console.WriteLine (gameObject.name + " animator " + name + " = " + value);
			}
			Bools[name] = value;
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public float startSpeed;
	}

	public static class Gizmos
	{
		public static void DrawSphere (Vector3 center, float radius) => Console.WriteLine ("gizmo sphere at " + center + " radius " + radius);

		public static void DrawLine (Vector3 from, Vector3 to) => Console.WriteLine ("gizmo line from " + from + " to " + to);
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
