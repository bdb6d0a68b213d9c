/*
 * Each frame, mirrors Player state into visuals: the charge indicator scale (twice the jump
 * radius), the super-jump animator flag and whether the sensor is shown. It spots new items and
 * the start of a charge by comparing with values stored last frame. Through OnRelease, subscribed
 * while enabled, it stops the charge sound and plays either the bomb sound or the miss sound.
 */
using UnityEngine;

public class PlayerRenderer : MonoBehaviour 
{
	public Player Player;

	public GameObject ChargeScale;

	public GameObject Sensor;

	public Animator BoolCanSuperJump;

	public AudioSource PlayOnCollect;
	public AudioSource PlayOnLevelUp;
	public AudioSource PlayOnCharge;
	public AudioSource PlayOnBomb;
	public AudioSource PlayOnNull;

	int LastCount;
	float JumpRadius;

	void OnEnable()
	{
		if (Player != null)
		{
			Player.OnRelease += HandleOnRelease;
		}
	}

	void OnDisable()
	{
		if (Player != null)
		{
			Player.OnRelease -= HandleOnRelease;
		}
	}

	void HandleOnRelease (bool didShoot)
	{
		if (PlayOnCharge != null)
		{
			PlayOnCharge.Stop ();
		}

		if (didShoot)
		{
			if (PlayOnBomb != null)
			{
				PlayOnBomb.Play ();
			}
		}
		else
		{
			if (PlayOnNull != null)
			{
				PlayOnNull.Play ();
			}
		}
	}

	void Update () 
	{
		if (Player != null)
		{
			if (ChargeScale != null)
			{
				ChargeScale.transform.localScale = new Vector3(Player.JumpRadius * 2, Player.JumpRadius * 2, ChargeScale.transform.localScale.z);
			}

			if (BoolCanSuperJump != null)
			{
				BoolCanSuperJump.SetBool ("CanSuperJump", Player.CanSuperJump);
			}

			if (Player.Collected != LastCount)
			{
				// Reaching an unlock count plays the level-up sound, falling back to the collect
				// sound if none is set.
				if (Player.Collected == Player.MinCollectedForGravBoost || Player.Collected == Player.MinCollectedForSuperGravBoost)
				{
					if (PlayOnLevelUp != null)
					{
						PlayOnLevelUp.Play();
					}
					else if (PlayOnCollect != null)
					{
						PlayOnCollect.Play ();
					}
				}
				else
				{
					if (PlayOnCollect != null)
					{
						PlayOnCollect.Play ();
					}
				}
				LastCount = Player.Collected;
			}

			// The charge sound starts only on the frame the radius leaves zero.
			if (Player.JumpRadius != 0 && JumpRadius == 0)
			{
				if (PlayOnCharge != null)
				{
					PlayOnCharge.Play();
				}
			}

			if (Sensor != null)
			{
				Sensor.SetActive (Player.HasSensor);
			}

			JumpRadius = Player.JumpRadius;
		}
	}
}
