using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the scripts of src/ as the engine stand-in's frame runs them.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Loads a scene of one's own, as the engine loads one.
	/// </summary>
	static void Scene (System.Action build)
	{
		Application.levels.Clear ();
		Application.levels.Add (build);
		Application.LoadLevel (0);
	}

	static Rigidbody2D Body<T> (float scaleX, float scaleY) where T : Collider2D
	{
		var Made = new GameObject (typeof (T).Name);
		Made.transform.localScale = new Vector3 (scaleX, scaleY, 1);
		Made.AddComponent<T> ();
		Made.AddComponent<DensitySim> ();
		return Made.AddComponent<Rigidbody2D> ();
	}

	[Fact]
	public void MassFromShape ()
	{
		Rigidbody2D Circle = null, Polygon = null, Box = null;
		Scene (() =>
		{
			Circle = Body<CircleCollider2D> (2, 2);
			Polygon = Body<PolygonCollider2D> (2, 3);
			Polygon.GetComponent<PolygonCollider2D> ().points = new[] { new Vector2 (0, 0), new Vector2 (1, 0), new Vector2 (1, 1), new Vector2 (0, 1) };
			Box = Body<BoxCollider2D> (2, 2);
		});
		Application.RunFrame ();
		Assert.Equal (5 * Mathf.PI, Circle.mass, 3);
		Assert.Equal (30, Polygon.mass, 3);
		Assert.Equal (20, Box.mass, 3);
	}
}
