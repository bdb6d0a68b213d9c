/*
 * Pulls planet and player rigidbodies within 25 units toward its position, with strength Mass
 * times the life fraction times the body's mass over the squared distance. It grows while the left
 * mouse button stays held, then shrinks with its remaining life and destroys itself when that life
 * runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GravityAttraktor : MonoBehaviour 
{
	float RemainingLife;

	Collider2D[] Results = new Collider2D[20];
	List<Rigidbody2D> Collided = new List<Rigidbody2D>();

	public float Mass = 100;

	public float MinMagnitude = 1;

	public float MaxLifeSpan = 1;
	/// <summary>
	/// Once false it never turns true again, so releasing the button once starts a shrink that
	/// cannot be undone.
	/// </summary>
	bool Growing = true;

	void Start()
	{
		RemainingLife = MaxLifeSpan;
	}
	
	void FixedUpdate () 
	{
		var MyMask = LayerMask.GetMask (new [] {"planets", "player"});
		
		Collided.Clear ();

		int Cols = Physics2D.OverlapCircleNonAlloc (this.transform.position, 25, Results, MyMask);

		for (int i = 0; i < Cols; i++)
		{
			if (Results[i].attachedRigidbody != null && !Collided.Contains (Results[i].attachedRigidbody))
			{
				Collided.Add (Results[i].attachedRigidbody);
			}
		}

		foreach (var RigidBody in Collided)
		{
			var Vec = RigidBody.worldCenterOfMass - (Vector2) this.transform.position;

			if (Vec.magnitude > 0)
			{
				// Clamps close distances, so with MinMagnitude 1 a body 0.5 units away is treated
				// as 1 unit away.
				float Dist = Mathf.Max (MinMagnitude, Vec.magnitude);

				float Mult = Mass * RemainingLife / MaxLifeSpan;

				var Mag = Mult * RigidBody.mass / (Dist * Dist);

				RigidBody.AddForce (Vec.normalized * -Mag);
			}
		}

		if (Growing && Input.GetMouseButton (0))
		{
			RemainingLife += Time.deltaTime;
		}
		else
		{
			Growing = false;
			RemainingLife -= Time.deltaTime;
			if (RemainingLife <= 0)
			{
				Destroy (this.gameObject);
			}
		}

		float GrowthF = RemainingLife / MaxLifeSpan;
		this.transform.localScale = new Vector3(GrowthF, GrowthF, GrowthF);
	}
}
