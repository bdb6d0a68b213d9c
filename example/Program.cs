// The example: the engine's part for the scripts of src/ on the stand-in in stubs/. Each scene is built in
// code as its scene file would set it; each line of standard input is a step (see the README).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Starts on the splash scene and reads standard input until it ends; each line runs its
	/// frames, then prints one status line, with Frame counting every frame run so far.
	/// </summary>
	public static void Main ()
	{
		Start (0);
		int Frame = 0;
		for (string Line; (Line = System.Console.ReadLine ()) != null; )
		{
			var Held = Line.Split (' ', System.StringSplitOptions.RemoveEmptyEntries);
			// The first token starting with * sets the repeat count, 1 when there is none: "Jump
			// *3" runs three frames with Jump held, which Input sees as pressed down only in the
			// first, since it compares each frame with the one before.
			var Times = Held.Where (h => h[0] == '*').Select (h => int.Parse (h.Substring (1))).DefaultIfEmpty (1).First ();
			for (int i = 0; i < Times; i++, Frame++)
			{
				Application.RunFrame (Held.Where (h => h[0] != '*').ToArray ());
			}
			System.Console.WriteLine (Status (Frame));
		}
	}

	/// <summary>
	/// Registers the scenes in build order, seeds chance and loads one scene, as the engine does at start.
	/// </summary>
	public static void Start (int level)
	{
		// Reseeding on every start makes chance draws repeat from run to run and from test to
		// test.
		Random.InitState (1);
		Application.levels.Clear ();
		// The list index is the scene number, 0 splash to 3 ending; clearing first drops any
		// builders the tests put there.
		Application.levels.AddRange (new System.Action[] { Splash, Title, Game, Ending });
		Application.LoadLevel (level);
	}

	static string Status (int frame)
	{
		var Line = "frame " + frame + " scene " + Application.loadedLevel;
		// Find sees only active objects, so the ship's details show only while an active Player
		// exists, and each named object below only while present.
		var Player = GameObject.Find ("Player")?.GetComponent<Player> ();
		if (Player != null)
		{
			var Ui = GameObject.Find ("UI").GetComponent<UIRoot> ();
			// Tiles are counted as active colliders whose names end in (Clone), the suffix
			// Instantiate adds.
			Line += " pos " + (Vector2) Player.transform.position + " vel " + Player.GetComponent<Rigidbody2D> ().velocity
				+ " angle " + Player.transform.rotation.eulerAngles.z.ToString ("0") + " Collected " + Player.Collected
				+ " JumpRadius " + Player.JumpRadius.ToString ("0.##") + " | " + Ui.Collected.text + " | " + Ui.BoostNotifier.text + " | " + Ui.Hint.text
				+ " | tiles " + Object.FindObjectsOfType<Collider2D> ().Count (c => c.gameObject.name.EndsWith ("(Clone)"));
		}
		foreach (var Name in new[] { "Title", "Well", "Dragon", "Camera" })
		{
			var Shown = GameObject.Find (Name);
			if (Shown != null)
			{
				Line += " | " + Name + " " + Shown.transform.position + " scale " + Shown.transform.localScale.x.ToString ("0.##");
			}
		}
		return Line;
	}

	static GameObject New (string name, float x, float y, float scale = 1, string layer = "Default")
	{
		// A layer name gets its number on first use; scale is uniform in x and y, with z staying
		// 1.
		var Made = new GameObject (name) { layer = LayerMask.NameToLayer (layer) };
		Made.transform.position = new Vector3 (x, y, 0);
		Made.transform.localScale = new Vector3 (scale, scale, 1);
		return Made;
	}

	static void Splash ()
	{
		New ("Splash", 0, 0).AddComponent<NextScene> ();
	}

	static void Title ()
	{
		New ("Start", 0, 0).AddComponent<BeginGame> ();
		New ("Title", 0, 0).AddComponent<Shake> ().Magnitude = 0.1f;
	}

	/// <summary>
	/// A planet: a round body whose mass comes from its size, pulled toward the others, thudding on contact.
	/// </summary>
	static GameObject Planet (string name, float x, float y, float scale)
	{
		var Made = New (name, x, y, scale, "planets");
		Made.AddComponent<CircleCollider2D> ();
		Made.AddComponent<Rigidbody2D> ();
		Made.AddComponent<DensitySim> ();
		Made.AddComponent<Attraktor> ();
		var Sound = Made.AddComponent<PlayAudioOnContact> ();
		Sound.ToPlay = Made.AddComponent<AudioSource> ();
		Sound.OneOff = new AudioClip { name = "thud" };
		return Made;
	}

	static GameObject Pickup (string name, float x, float y)
	{
		var Made = New (name, x, y);
		Made.AddComponent<CircleCollider2D> ().isTrigger = true;
		Made.AddComponent<Collectible> ();
		return Made;
	}

	static AudioSource Sound (string name)
	{
		return New (name, 0, 0).AddComponent<AudioSource> ();
	}

	static void Game ()
	{
		Planet ("Home", 0, 0, 10).GetComponent<DensitySim> ().Density = 10;
		Planet ("Moon", 45, 20, 4);
		Planet ("Red", -45, 10, 6);

		// Home's collider radius 0.5 at scale 10 gives a world radius of 5, so this ship of radius
		// 0.5 at (0, 5.5) starts resting on its top.
		var Ship = New ("Player", 0, 5.5f, 1, "player");
		Ship.AddComponent<CircleCollider2D> ();
		Ship.AddComponent<Rigidbody2D> ();
		Ship.AddComponent<DensitySim> ().Density = 1.5f;
		Ship.AddComponent<Attraktor> ();
		var Player = Ship.AddComponent<Player> ();
		var Thruster = Ship.AddComponent<Thruster> ();
		Thruster.Anim = Ship.AddComponent<Animator> ();
		Thruster.Particles = Ship.AddComponent<ParticleSystem> ();
		Thruster.PlayOnBeginThrust = Ship.AddComponent<AudioSource> ();
		Ship.SendMessage ("OnDrawGizmos");

		for (int i = 1; i <= 5; i++)
		{
			// Five pickups on the ship's circle of radius 5.5, 0.2 radians apart clockwise from
			// it: i = 1 lands near (1.09, 5.39).
			Pickup ("Blue", 5.5f * Mathf.Sin (i * 0.2f), 5.5f * Mathf.Cos (i * 0.2f));
		}

		// Scale 20 gives its trigger a world radius of 10 around (30, 200).
		var Dragon = New ("Dragon", 3 * 10, 20 * 10, 20);
		Dragon.AddComponent<CircleCollider2D> ().isTrigger = true;
		Dragon.AddComponent<EndGame> ();

		var Renderer = Ship.AddComponent<PlayerRenderer> ();
		Renderer.Player = Player;
		Renderer.ChargeScale = New ("ChargeRing", 0, 0);
		Renderer.ChargeScale.AddComponent<LockToPlayer> ().LockTo = Ship;
		Renderer.Sensor = New ("Sensor", 0, 0);
		Renderer.Sensor.AddComponent<LockToPlayer> ().LockTo = Ship;
		Renderer.Sensor.AddComponent<LookAt> ().ToLookAt = Dragon;
		Renderer.BoolCanSuperJump = Thruster.Anim;
		Renderer.PlayOnCollect = Sound ("CollectSound");
		Renderer.PlayOnLevelUp = Sound ("LevelUpSound");
		Renderer.PlayOnCharge = Sound ("ChargeSound");
		Renderer.PlayOnBomb = Sound ("BombSound");
		Renderer.PlayOnNull = Sound ("NullSound");

		var Camera = New ("Camera", 0, 0);
		Camera.transform.position = new Vector3 (0, 0, -10);
		Camera.AddComponent<LockToPlayer> ().LockTo = Ship;

		var Ui = New ("UI", 0, 0).AddComponent<UIRoot> ();
		Ui.Player = Player;
		// The three Text components share one object, where GetComponent<Text> returns only the
		// first, so each field holds its own.
		Ui.Collected = Ui.gameObject.AddComponent<Text> ();
		Ui.BoostNotifier = Ui.gameObject.AddComponent<Text> ();
		Ui.Hint = Ui.gameObject.AddComponent<Text> ();

		New ("Well", -10, 15).AddComponent<GravityAttraktor> ();

		// The templates sit at the origin inside Home, which is harmless only because each is
		// deactivated below before any frame; inactive objects take no part in frames, physics or
		// Find.
		var Prefabs = new[] { Planet ("Planet", 0, 0, 2), New ("Rock", 0, 0), New ("Crate", 0, 0), Pickup ("Pickup", 0, 0) };
		Prefabs[0].AddComponent<RandomHeading> ().MaxVelocity = 2;
		// Physics treats a non-circle as its bounds box, so this triangle acts as the 3 by 3 local
		// box from (-1, -1) to (2, 2).
		Prefabs[1].AddComponent<PolygonCollider2D> ().points = new[] { new Vector2 (-1, -1), new Vector2 (2, 0), new Vector2 (0, 2) };
		Prefabs[1].AddComponent<Rigidbody2D> ();
		Prefabs[1].AddComponent<DensitySim> ();
		Prefabs[1].AddComponent<RandomHeading> ().MaxVelocity = 2;
		Prefabs[2].AddComponent<BoxCollider2D> ();
		Prefabs[2].AddComponent<Rigidbody2D> ();
		Prefabs[2].AddComponent<DensitySim> ();
		var Spawner = New ("Spawner", 0, 0).AddComponent<GridJunkSpawner> ();
		Spawner.Player = Player;
		Spawner.GridSize = 10;
		foreach (var Prefab in Prefabs)
		{
			Prefab.SetActive (false);
			Spawner.SpawnChances.Add (new GridJunkSpawner.Spawnable { TileToSpawn = Prefab, Chance = 1 });
		}
	}

	static void Ending ()
	{
		var Dragon = New ("Dragon", 0, 0, 10);
		Dragon.AddComponent<Rigidbody2D> ().mass = 100;
		Dragon.AddComponent<Smack> ();
		var Camera = New ("Camera", 0, 0);
		Camera.transform.position = new Vector3 (0, 0, -10);
		Camera.AddComponent<Shake> ().Magnitude = 0.5f;
	}
}
