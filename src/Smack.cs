/*
 * At start, gives the rigidbody one fixed impulse and a spin of 360 degrees per second.
 */
using UnityEngine;

public class Smack : MonoBehaviour 
{
	void Start () 
	{
		var rigidBody = GetComponent <Rigidbody2D> ();
		if (rigidBody != null)
		{
			rigidBody.AddForce(new Vector2(2000f, 1000f), ForceMode2D.Impulse);
			rigidBody.angularVelocity = 360;
		}
	}
}
