/*
 * Fills grid cells of size GridSize around the player with randomly chosen prefabs. Each frame the
 * player's cell and its eight neighbours get one weighted pick, unless the cell is already in
 * Spawned or listed in Excluded. Spawned records each cell, so a cell is filled at most once.
 * Start excludes the 3×3 blocks around cells (0,0) and (3,20).
 */
using UnityEngine;
using System.Collections.Generic;

public class GridJunkSpawner : MonoBehaviour 
{
	public Player Player;

	public float GridSize = 40;

	Dictionary<Grid, GameObject> Spawned = new Dictionary<Grid, GameObject>();

	[System.Serializable]
	public class Spawnable
	{
		public GameObject TileToSpawn;
		public float Chance;
	}
	public List<Spawnable> SpawnChances = new List<Spawnable>();

	List<Grid> Excluded = new List<Grid>();

	public struct Grid
	{
		public int x;
		public int y;

		public Grid(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public Grid[] ListAdjecents()
		{
			var Result = new Grid[8];
			Result [0] = new Grid (x - 1, y - 1);
			Result [1] = new Grid (x - 0, y - 1);
			Result [2] = new Grid (x + 1, y - 1);
			Result [3] = new Grid (x - 1, y - 0);
			Result [4] = new Grid (x + 1, y - 0);
			Result [5] = new Grid (x - 1, y + 1);
			Result [6] = new Grid (x - 0, y + 1);
			Result [7] = new Grid (x + 1, y + 1);

			return Result;
		}
	}

	void Start()
	{
		Excluded.Add(new Grid (0, 0));
		Excluded.AddRange (new Grid (0, 0).ListAdjecents ());

		Excluded.Add(new Grid (3, 20));
		Excluded.AddRange (new Grid (3, 20).ListAdjecents ());
	}
	
	void Update()
	{
		if (Player != null)
		{
			// Adds a quarter cell before rounding, which shifts the cell boundaries; with GridSize
			// 40, x = 20 gives 0.5 + 0.25 = 0.75, so cell 1.
			var Pos = new Grid (Mathf.RoundToInt((Player.transform.position.x / GridSize) + 0.25f), 
			                    Mathf.RoundToInt((Player.transform.position.y / GridSize) + 0.25f));

			if (!Spawned.ContainsKey (Pos) && !Excluded.Contains (Pos))
			{
				Spawn (Pos);
			}

			foreach (var NearPos in Pos.ListAdjecents ())
			{
				if (!Spawned.ContainsKey (NearPos) && !Excluded.Contains (NearPos))
				{
					Spawn (NearPos);
				}
			}
		}
	}

	void Spawn(Grid g)
	{
		var Total = 0f;
		foreach (var s in SpawnChances)
		{
			Total += s.Chance;
		}

		if (Total > 0)
		{
			// Picks a point within the summed weights and walks the running total; with chances 1
			// and 3, c below 1 picks the first entry and anything else the second. When the total
			// is zero nothing is stored, so the cell is tried again on later frames.
			var c = Random.Range(0, Total);

			var CurrC = 0f;
			for (int i = 0; i < SpawnChances.Count; i++)
			{
				CurrC += SpawnChances[i].Chance;
				if (c < CurrC)
				{
					var obj = (GameObject) Instantiate(SpawnChances[i].TileToSpawn, new Vector3(g.x * GridSize, g.y * GridSize, 0), Quaternion.identity);
					Spawned.Add (g, obj);
					obj.SetActive (true);
					return;
				}
			}
		}
	}
}
