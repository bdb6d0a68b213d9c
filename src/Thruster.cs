/*
 * Pushes the parent rigidbody along this object's facing, reversed for negative Horizontal input.
 * It pushes only while the thruster point moves slower than 10 units per second in that direction.
 * Particles, an animator flag and the thrust volume then follow whether it pushed.
 */
using UnityEngine;

public class Thruster : MonoBehaviour 
{
	public Animator Anim;

	public ParticleSystem Particles;

	public AudioSource PlayOnBeginThrust;


	void OnDrawGizmos()
	{
		Gizmos.DrawSphere (this.transform.position, 0.1f);
		Gizmos.DrawLine (this.transform.position, this.transform.position + this.transform.rotation * new Vector3(1, 0, 0));
	}

	void FixedUpdate () 
	{
		var DidThrust = false;
		var Force = 0f;
		var Speed = 5f;
		var rigidBody = GetComponentInParent <Rigidbody2D> ();
		if (rigidBody != null)
		{
			var ThrustForce = 25f;
			var MinForwardVelocity = 10;
			var Dir = Input.GetAxis ("Horizontal");
			if (!Mathf.Approximately (Dir, 0))
			{
				// Unit vector for the object's z rotation; 90 degrees gives (0, 1).
				var ForceDir = new Vector2 (Mathf.Cos (Mathf.Deg2Rad * this.transform.rotation.eulerAngles.z), 
				                            Mathf.Sin (Mathf.Deg2Rad * this.transform.rotation.eulerAngles.z));
				if (Dir < 0)
				{
					ForceDir *= -1;
				}

				var PointVelocity = rigidBody.GetPointVelocity (this.transform.position);
				var DirVelocity = Vector2.Dot(PointVelocity, ForceDir);

				var Diff = Mathf.Max (0, MinForwardVelocity - DirVelocity);

				if (Diff > 0)
				{
					DidThrust = true;
					Force = Mathf.Abs (Dir) * 500;
					// Particle speed takes the sign opposite to the input; full right input gives
					// 5 times -1, which is -5.
					Speed *= -Dir;
					rigidBody.AddForceAtPosition (Mathf.Abs (Dir) * ThrustForce * ForceDir, this.transform.position);
				}
			}
		}

		if (Particles != null)
		{
			Particles.emissionRate = Force;
			Particles.startSpeed = Speed;
		}
		if (Anim != null)
		{
			Anim.SetBool ("Thrusting", DidThrust);
		}

		if (PlayOnBeginThrust != null)
		{
			// Eases the volume toward 0.33 while thrusting and toward 0 otherwise over about 0.1
			// s, with ThrustVolumeVelocity carrying the smoothing between steps.
			PlayOnBeginThrust.volume = Mathf.SmoothDamp(PlayOnBeginThrust.volume, DidThrust ? 0.33f : 0, ref ThrustVolumeVelocity, 0.1f);
		}

		WasThrusting = DidThrust;
	}

	bool WasThrusting;
	float ThrustVolumeVelocity;
}
