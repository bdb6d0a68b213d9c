/*
 * Checks the scripts' behaviour by loading the example's scenes, or small scenes built in place,
 * then stepping them with Application.RunFrame and reading positions, velocities, masses, HUD text
 * and printed lines. The engine keeps all its state in statics, so each test begins by loading a
 * scene, which drops every object the test before left behind. Game and Program.Start also reseed
 * chance, so random draws repeat from test to test; Scene does not reseed. Heard swaps Console.Out
 * to capture what sound sources, animators and gizmos print.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, then the rules they rest on, through the scripts of src/ in the example's scenes.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Loads a scene of one's own, as the engine loads one.
	/// </summary>
	static void Scene (System.Action build)
	{
		// Clearing first makes the builder scene 0, and a load outside a frame builds it at once,
		// before the caller's first Run.
		Application.levels.Clear ();
		Application.levels.Add (build);
		Application.LoadLevel (0);
	}

	static Player Game ()
	{
		Program.Start (2);
		return GameObject.Find ("Player").GetComponent<Player> ();
	}

	static void Run (int frames, params string[] held)
	{
		for (int i = 0; i < frames; i++)
		{
			// The held inputs stay the same every frame, so a button reads as pressed down only in
			// the first of them.
			Application.RunFrame (held);
		}
	}

	/// <summary>
	/// What the stand-in's output devices print while act runs.
	/// </summary>
	static string Heard (System.Action act)
	{
		var Before = System.Console.Out;
		var Printed = new StringWriter ();
		System.Console.SetOut (Printed);
		act ();
		System.Console.SetOut (Before);
		return Printed.ToString ();
	}

	static Rigidbody2D Body<T> (string layer, float x, float y, float scaleX = 1, float scaleY = 1) where T : Collider2D
	{
		// Named after its collider type; the body's mass stays at the default 1 unless a test sets
		// it or adds DensitySim.
		var Made = new GameObject (typeof (T).Name) { layer = LayerMask.NameToLayer (layer) };
		Made.transform.position = new Vector3 (x, y, 0);
		Made.transform.localScale = new Vector3 (scaleX, scaleY, 1);
		Made.AddComponent<T> ();
		return Made.AddComponent<Rigidbody2D> ();
	}

	/// <summary>
	/// The spawned tiles' positions, rounded and in order.
	/// </summary>
	static (int, int)[] Tiles () => Object.FindObjectsOfType<Collider2D> ().Where (c => c.gameObject.name.EndsWith ("(Clone)"))
		.Select (c => (Mathf.RoundToInt (c.transform.position.x), Mathf.RoundToInt (c.transform.position.y))).OrderBy (t => t).ToArray ();

	[Fact]
	public void SplashSkipsOn ()
	{
		Program.Start (0);
		// A load asked for during a frame happens at the frame's end, so one frame is enough to
		// leave the splash.
		Run (1);
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void TitleStartsTheGameOnJump ()
	{
		Program.Start (1);
		Run (3);
		Assert.Equal (1, Application.loadedLevel);
		Run (1, "Jump");
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void PlayerTakesTouchedPickupOnly ()
	{
		var Player = Game ();
		var Blues = Object.FindObjectsOfType<Collectible> ();
		Blues[0].transform.position = Player.transform.position;
		// This overlaps Home but lies far from the ship, so it stays unless the player touches it.
		Blues[1].transform.position = new Vector3 (0, -5.2f, 0);
		Run (1);
		// The engine may run another physics step before it drops the pickup.
		Blues[0].gameObject.SendMessage ("OnTriggerStay2D", Player.collider2D);
		// Still 1 after the second trigger message, so a pickup already taken is not counted
		// again.
		Assert.Equal (1, Player.Collected);
		Assert.False (Blues[0].gameObject.activeSelf);
		Assert.True (Blues[1].gameObject.activeSelf);
	}

	[Fact]
	public void TiersUnlockAtTheirCounts ()
	{
		var Player = Game ();
		// Each threshold, 4, 12 and 20, is checked just below and at its count.
		var Flags = new[] { 3, 4, 11, 12, 19, 20 }.Select (n =>
		{
			Player.Collected = n;
			return (Player.CanBoost ? "B" : "-") + (Player.CanSuperJump ? "S" : "-") + (Player.HasSensor ? "H" : "-");
		});
		Assert.Equal ("--- B-- B-- BS- BS- BSH", string.Join (" ", Flags));
	}

	[Fact]
	public void BombThrowsPlayerOffThePlanet ()
	{
		var Player = Game ();
		Player.Collected = 4;
		// 51 held frames charge half of the cap of 5 that four pickups allow; the release frame
		// below sets the bomb off.
		Run (51, "Jump");
		Assert.Equal (2.5f, Player.JumpRadius, 3);
		var Home = GameObject.Find ("Home").GetComponent<Rigidbody2D> ();
		var HomeBefore = Home.velocity.y;
		Run (1);
		Assert.True (Player.GetComponent<Rigidbody2D> ().velocity.y > 5);
		Assert.True (Player.GetComponent<Rigidbody2D> ().angularVelocity > 0);
		Assert.True (Home.velocity.y < HomeBefore - 0.01f);
	}

	[Fact]
	public void RendererShowsChargeAndSounds ()
	{
		var Player = Game ();
		Player.Collected = 12;
		var Charging = Heard (() => Run (20, "Jump"));
		Assert.Contains ("Player animator CanSuperJump = True", Charging);
		Assert.Contains ("ChargeSound plays", Charging);
		Assert.Equal (2 * Player.JumpRadius, GameObject.Find ("ChargeRing").transform.localScale.x);
		Assert.Contains ("ChargeSound stops at volume 1\nBombSound plays", Heard (() => Run (1)));
		// A one-frame press followed by a release plays the null sound rather than the bomb.
		Assert.Contains ("ChargeSound stops at volume 1\nNullSound plays", Heard (() => { Run (1, "Jump"); Run (1); }));
		Player.Collected = 20;
		Run (1);
		Assert.NotNull (GameObject.Find ("Sensor"));
	}

	[Fact]
	public void HudNamesTierAndNextHint ()
	{
		var Player = Game ();
		var Ui = GameObject.Find ("UI").GetComponent<UIRoot> ();
		var Shown = new[] { 0, 4, 12, 20 }.Select (n =>
		{
			Player.Collected = n;
			Run (1);
			return Ui.Collected.text + " " + Ui.BoostNotifier.text + " " + Ui.Hint.text;
		}).ToArray ();
		Assert.Matches ("^x0 HOLD SPACEBAR: \\?\\?\\? COLLECT .*TAKEOFF$", Shown[0]);
		Assert.Matches ("^x4 .*>GRAVITY BOMB.* DEEP SPACE$", Shown[1]);
		Assert.Matches ("^x12 .*SUPER GRAVITY BOMB.* SENSORS$", Shown[2]);
		Assert.Matches ("^x20 .*SUPER GRAVITY BOMB.* FOLLOW .*DRAGON", Shown[3]);
		Ui.Player = null;
		Run (1);
		Assert.Equal ("x0 HOLD SPACEBAR: ??? ???", Ui.Collected.text + " " + Ui.BoostNotifier.text + " " + Ui.Hint.text);
	}

	[Fact]
	public void ThrusterPushesAlongItsAxis ()
	{
		var Player = Game ();
		// The gizmo line runs one unit along the ship's x axis from (0, 5.5), the axis the
		// thruster pushes along.
		Assert.Contains ("gizmo line from (0, 5.5, 0) to (1, 5.5, 0)", Heard (() => Player.gameObject.SendMessage ("OnDrawGizmos")));
		Assert.Contains ("Player animator Thrusting = True", Heard (() => Run (10, "Horizontal=1")));
		Assert.True (Player.GetComponent<Rigidbody2D> ().velocity.x > 1);
		Assert.True (Player.GetComponent<AudioSource> ().volume > 0.3f);
		Assert.Equal (500, Player.GetComponent<ParticleSystem> ().emissionRate);
		Assert.Contains ("Player animator Thrusting = False", Heard (() => Run (25)));
		Assert.True (Player.GetComponent<AudioSource> ().volume < 0.01f);
	}

	[Fact]
	public void AttraktorPullsOwnBodyOnly ()
	{
		Rigidbody2D Pulled = null, Other = null, Far = null;
		Scene (() =>
		{
			Pulled = Body<CircleCollider2D> ("planets", 0, 0);
			Pulled.mass = 2;
			Pulled.gameObject.AddComponent<Attraktor> ();
			Other = Body<CircleCollider2D> ("player", 10, 0);
			Other.mass = 500;
			Far = Body<CircleCollider2D> ("planets", 0, -60);
			Body<CircleCollider2D> ("Default", 0, 10).mass = 500;
		});
		Run (1);
		// A step changes velocity by force over mass times 0.02, so 0.1 on mass 2 means a force of
		// 10 toward the player-layer body; the Default-layer and far bodies add no y, and Other
		// stays still because only the Attraktor's own body is pushed.
		Assert.Equal (0.1f, Pulled.velocity.x, 4);
		Assert.Equal (0, Pulled.velocity.y);
		Assert.Equal (Vector2.zero, Other.velocity);
	}

	[Fact]
	public void WellPullsByLifeAndDistance ()
	{
		Rigidbody2D Near = null, Inside = null, Far = null;
		Scene (() =>
		{
			new GameObject ("Well").AddComponent<GravityAttraktor> ();
			Near = Body<CircleCollider2D> ("planets", 5, 0);
			Near.mass = 2;
			Inside = Body<CircleCollider2D> ("player", 0, 0.5f);
			Far = Body<CircleCollider2D> ("planets", 0, -30);
		});
		Run (1);
		// The well has no collider or body of its own; the pull is larger close in and nothing at
		// a distance of 30.
		Assert.Equal (-0.08f, Near.velocity.x, 4);
		Assert.Equal (-2, Inside.velocity.y, 4);
		Assert.Equal (Vector2.zero, Far.velocity);
	}

	[Fact]
	public void MassFromShape ()
	{
		Rigidbody2D Circle = null, Polygon = null, Box = null;
		Scene (() =>
		{
			Circle = Body<CircleCollider2D> ("Default", 0, 0, 2, 2);
			Polygon = Body<PolygonCollider2D> ("Default", 10, 0, 2, 3);
			Polygon.GetComponent<PolygonCollider2D> ().points = new[] { new Vector2 (0, 0), new Vector2 (1, 0), new Vector2 (1, 1), new Vector2 (0, 1) };
			Box = Body<BoxCollider2D> ("Default", 20, 0, 2, 2);
			Object.FindObjectsOfType<Rigidbody2D> ().ToList ().ForEach (b => b.gameObject.AddComponent<DensitySim> ());
		});
		Run (1);
		// Each mass is 5 times the collider's scaled area: world radius 1 gives 5π, the unit
		// square scaled 2 by 3 gives 30, the unit box scaled 2 by 2 gives 20.
		Assert.Equal (5 * Mathf.PI, Circle.mass, 3);
		Assert.Equal (30, Polygon.mass, 3);
		Assert.Equal (20, Box.mass, 3);
	}

	[Fact]
	public void JunkFillsTheBlockAroundThePlayerOnce ()
	{
		Game ().transform.position = new Vector3 (40, 5, 0);
		Run (1);
		// With the ship at (40, 5) and a grid of 10, tiles fill x 30, 40, 50 by y 0, 10, 20; the
		// second frame adds none.
		Assert.Equal (new[] { 30, 40, 50 }.SelectMany (x => new[] { (x, 0), (x, 10), (x, 20) }), Tiles ());
		Run (1);
		Assert.Equal (9, Tiles ().Length);
	}

	[Fact]
	public void CameraFollowsPlayer ()
	{
		var Player = Game ();
		var Camera = GameObject.Find ("Camera");
		Run (1);
		Assert.Equal (new Vector3 (Player.transform.position.x, Player.transform.position.y, -10), Camera.transform.position);
		Camera.GetComponent<LockToPlayer> ().LockTo = null;
		Run (1);
		// With LockTo cleared, the camera stays put while the ship keeps moving under the pulls.
		Assert.NotEqual (Player.transform.position.y, Camera.transform.position.y);
	}

	[Fact]
	public void SensorPointsAtDragon ()
	{
		Game ().Collected = 20;
		Run (1);
		var Sensor = GameObject.Find ("Sensor").transform;
		var Diff = GameObject.Find ("Dragon").transform.position - Sensor.position;
		// The dragon lies about 81 degrees from the sensor, inside 0 to 360, so it compares with
		// eulerAngles.z without wrapping.
		Assert.Equal (Mathf.Atan2 (Diff.y, Diff.x) * Mathf.Rad2Deg, Sensor.rotation.eulerAngles.z, 3);
	}

	[Fact]
	public void ImpactPlaysByImpactSpeed ()
	{
		var Player = Game ();
		Player.transform.position = new Vector3 (0, 5.6f, 0);
		Player.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, -12.5f);
		// Starting 0.1 above Home's surface at 12.5 downward, the ship moves 0.25 in the first
		// step and meets Home, whose thud is scaled by that speed.
		Assert.Contains ("Home plays thud once at volume 0.53", Heard (() => Run (1)));
	}

	[Fact]
	public void TilesDriftAtRandom ()
	{
		Game ().transform.position = new Vector3 (40, 5, 0);
		Object.FindObjectsOfType<GridJunkSpawner> ()[0].SpawnChances.RemoveAll (s => s.TileToSpawn.name != "Rock");
		// Tiles spawn during the first frame, and an object made during a frame runs Start only at
		// the start of the next one.
		Run (2);
		var Rocks = Object.FindObjectsOfType<RandomHeading> ().Select (r => r.GetComponent<Rigidbody2D> ()).ToArray ();
		Assert.All (Rocks, r => Assert.InRange (r.velocity.magnitude, 0.01f, 2));
		Assert.All (Rocks, r => Assert.InRange (r.angularVelocity, -90, 90));
		Assert.Equal (9, Rocks.Select (r => r.angularVelocity).Distinct ().Count ());
	}

	[Fact]
	public void TitleShakesAroundItsStart ()
	{
		Program.Start (1);
		var Title = GameObject.Find ("Title").transform;
		var Seen = Enumerable.Range (0, 5).Select (i =>
		{
			Run (1);
			return Title.position;
		}).ToArray ();
		Assert.All (Seen, p => Assert.InRange (((Vector2) p).magnitude, 0, 0.1f));
		Assert.Equal (5, Seen.Distinct ().Count ());
	}

	[Fact]
	public void EndingSmacksTheDragon ()
	{
		Program.Start (3);
		Run (1);
		var Dragon = GameObject.Find ("Dragon").GetComponent<Rigidbody2D> ();
		Assert.Equal (new Vector2 (20, 10), Dragon.velocity);
		Assert.Equal (360, Dragon.angularVelocity);
	}

	[Fact]
	public void TouchingTheDragonEndsTheGame ()
	{
		Game ().transform.position = new Vector3 (30, 190, 0);
		// The ship's circle reaches the dragon's radius of 10 around (30, 200), and the ending
		// loads at the frame's end.
		Run (1);
		Assert.Equal (3, Application.loadedLevel);
	}

	[Fact]
	public void BombChargeNeedsFourAndIsCapped ()
	{
		var Player = Game ();
		var Caps = new[] { 3, 4, 12 }.Select (n =>
		{
			Player.Collected = n;
			// 250 frames reach the cap; the radius is read before the release frame, so each count
			// starts from a fresh charge.
			Run (250, "Jump");
			var Radius = Player.JumpRadius;
			Run (1);
			return Radius;
		});
		Assert.Equal (new[] { 0, 5f, 10 }, Caps.Select (r => (float) System.Math.Round (r, 3)));
	}

	[Fact]
	public void BombImpulseSplitsByPullEqualAndOpposite ()
	{
		Rigidbody2D Ship = null, Light = null, Heavy = null;
		Scene (() =>
		{
			Ship = Body<CircleCollider2D> ("player", 0, 0);
			Ship.gameObject.AddComponent<Player> ().Collected = 4;
			Light = Body<CircleCollider2D> ("planets", 2, 0);
			Light.mass = 2;
			Heavy = Body<CircleCollider2D> ("planets", 0, -3);
			Heavy.mass = 4;
		});
		Run (101, "Jump");
		Run (1);
		// The impulse splits by mass over distance squared: 2/2² = 0.5 for Light and 4/3² ≈ 0.444
		// for Heavy, a ratio of 1.125, so of the total 25 Light takes about 13.24 and Heavy 11.76,
		// and the ship of mass 1 takes the opposite of their sum.
		Assert.Equal (1.125f, Light.velocity.magnitude * 2 / (Heavy.velocity.magnitude * 4), 3);
		Assert.Equal (25, Light.velocity.magnitude * 2 + Heavy.velocity.magnitude * 4, 3);
		Assert.Equal (0, (Ship.velocity + Light.velocity * 2 + Heavy.velocity * 4).magnitude, 3);
		Assert.True (Light.velocity.x > 0 && Heavy.velocity.y < 0);
	}

	[Fact]
	public void ThrustStopsAtTenAndFlipsForNegativeInput ()
	{
		var Player = Game ();
		var Body = Player.GetComponent<Rigidbody2D> ();
		var Exhaust = Player.GetComponent<ParticleSystem> ();
		var Seen = new[] { ("Horizontal=1", 10f), ("Horizontal=0.5", 9f), ("Horizontal=-1", 10f) }.Select (c =>
		{
			Body.velocity = new Vector2 (c.Item2, 0);
			Run (1, c.Item1);
			return Exhaust.emissionRate + " " + Exhaust.startSpeed;
		});
		// At velocity 10 along the push there is no emission; half input at 9 emits half of 500
		// with the speed flipped to -2.5; full reverse input against a velocity of 10 still emits
		// 500.
		Assert.Equal ("0 5|250 -2.5|500 5", string.Join ("|", Seen));
	}

	[Fact]
	public void WellGrowsOnlyWhileHeldFromItsStartThenDies ()
	{
		Game ();
		var Well = GameObject.Find ("Well").transform;
		Run (10, "Mouse0");
		// Ten held frames grow the well from 1 to 1.2; after a release, five more held frames
		// leave it back at 1.
		Assert.Equal (1.2f, Well.localScale.x, 3);
		Run (5);
		Run (5, "Mouse0");
		Assert.Equal (1, Well.localScale.x, 3);
		Run (49);
		// Still found 69 frames after the load and gone after 71; Destroy deactivates at once, so
		// Find stops seeing it.
		Assert.NotNull (GameObject.Find ("Well"));
		Run (2);
		Assert.Null (GameObject.Find ("Well"));
	}

	[Fact]
	public void SpawnerKeepsExcludedCellsAndPicksByWeight ()
	{
		Game ().transform.position = new Vector3 (20, 190, 0);
		Run (1);
		// Of the nine cells around (20, 190), the four nearest the dragon at (30, 200) stay empty.
		Assert.Equal (new[] { (10, 180), (10, 190), (10, 200), (20, 180), (30, 180) }, Tiles ());
		foreach (var Weights in new[] { new[] { 0, 0, 1, 0 }, new[] { 0, 0, 0, 0 } })
		{
			var Player = Game ();
			var Chances = Object.FindObjectsOfType<GridJunkSpawner> ()[0].SpawnChances;
			for (int i = 0; i < 4; i++)
			{
				Chances[i].Chance = Weights[i];
			}
			Player.transform.position = new Vector3 (40, 5, 0);
			Run (1);
			// Inactive templates are not found, so every box collider counted is a spawned crate:
			// 9 when only the crate has weight, none when all weights are 0.
			Assert.Equal (Weights.Sum () * 9, Object.FindObjectsOfType<BoxCollider2D> ().Length);
			Assert.Equal (Weights.Sum () * 9, Tiles ().Length);
		}
	}

	[Fact]
	public void LevelUpSoundOnlyAtFourAndTwelve ()
	{
		var Player = Game ();
		var Renderer = Player.GetComponent<PlayerRenderer> ();
		var Printed = Heard (() =>
		{
			foreach (var n in new[] { 3, 4, 5, 12, 13 })
			{
				Player.Collected = n;
				Run (1);
			}
			Renderer.PlayOnLevelUp = null;
			Player.Collected = 4;
			Run (1);
		});
		var Sounds = Printed.Split ('\n').Where (l => l.Contains ("Sound plays")).Select (l => l.Split (' ')[0]);
		Assert.Equal ("Collect LevelUp Collect LevelUp Collect Collect", string.Join (" ", Sounds).Replace ("Sound", ""));
	}
}
