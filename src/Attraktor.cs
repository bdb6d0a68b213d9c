/*
 * Once per physics step, pulls its own rigidbody toward every other rigidbody found within 50
 * units on the player and planets layers. Each pull has a strength equal to the two masses
 * multiplied, divided by the squared distance between centres of mass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Attraktor : MonoBehaviour 
{
	/// <summary>
	/// Holds at most 20 overlap hits per step, so any colliders beyond that are not seen.
	/// </summary>
	Collider2D[] Results = new Collider2D[20];
	List<Rigidbody2D> Collided = new List<Rigidbody2D>();

	public bool PlayerOnly;

	void FixedUpdate () 
	{
		var MyMask = LayerMask.GetMask (new [] {"player", "planets"});
		
		Collided.Clear ();

		int Cols = Physics2D.OverlapCircleNonAlloc (this.collider2D.attachedRigidbody.worldCenterOfMass, 50, Results, MyMask);
		for (int i = 0; i < Cols; i++)
		{
			if (Results[i] != this.collider2D && Results[i].attachedRigidbody != null && !Collided.Contains (Results[i].attachedRigidbody))
			{
				Collided.Add (Results[i].attachedRigidbody);
			}
		}

		foreach (var RigidBody in Collided)
		{
			var Vec = RigidBody.worldCenterOfMass - this.collider2D.attachedRigidbody.worldCenterOfMass;

			var Magnitude = (this.collider2D.attachedRigidbody.mass * RigidBody.mass) / (Vec.magnitude * Vec.magnitude);

			this.collider2D.attachedRigidbody.AddForce (Vec.normalized * Magnitude);
		}
	}
}
