/*
 * Gives the body a random starting velocity of up to MaxVelocity in any direction, plus a random
 * spin within plus or minus MaxAngularVelocity.
 */
using UnityEngine;

public class RandomHeading : MonoBehaviour 
{
	public float MaxVelocity = 50;
	public float MaxAngularVelocity = 90;

	void Start () 
	{
		var rigidBody = GetComponent <Rigidbody2D> ();
		if (rigidBody != null)
		{
			rigidBody.velocity = Random.insideUnitCircle * MaxVelocity;
			rigidBody.angularVelocity = Random.Range(-MaxAngularVelocity, MaxAngularVelocity);
		}
	}
}
