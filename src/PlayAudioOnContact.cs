/*
 * On collision, plays the clip at a volume scaled from 0 to 1 as impact speed goes from
 * MinMagnitude to MaxMagnitude; for example, 12.5 gives 0.5.
 */
using UnityEngine;

public class PlayAudioOnContact : MonoBehaviour 
{
	public AudioSource ToPlay;

	public AudioClip OneOff;

	public float MinMagnitude = 5;
	public float MaxMagnitude = 20;

	void OnCollisionEnter2D(Collision2D col)
	{
		if (ToPlay != null && OneOff != null)
		{
			ToPlay.PlayOneShot (OneOff, Mathf.InverseLerp (MinMagnitude, MaxMagnitude, col.relativeVelocity.magnitude));
		}
	}
}
