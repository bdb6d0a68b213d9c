/*
 * Charges and fires the gravity bomb. While Jump is held and enough items are collected,
 * FixedUpdate grows a charge. On release, DoJump casts a circle of the charged radius over planets
 * and pushes the player and each hit planet apart with opposite impulses. Collected, raised by
 * GiveThing, unlocks the bomb, the larger super bomb and the sensor at set counts. OnRelease
 * reports whether anything was hit.
 */
using UnityEngine;
using System.Linq;

public class Player : MonoBehaviour 
{
	public delegate void ShootEvent(bool didShoot);

	public event ShootEvent OnRelease;

	public int Collected;

	public int MinCollectedForGravBoost = 4;
	
	public int MinCollectedForSuperGravBoost = 12;

	public int MinCollectedForSensor = 20;

	public bool CanBoost
	{
		get
		{
			return Collected >= MinCollectedForGravBoost;
		}
	}

	public bool HasSensor
	{
		get
		{
			return Collected >= MinCollectedForSensor;
		}
	}

	public bool CanSuperJump
	{
		get
		{
			return Collected >= MinCollectedForSuperGravBoost;
		}
	}

	public float JumpRadiusRate = 2.5f;

	public float MaxJumpForce = 50;
	public float MaxJumpRadius = 10;

	public float SmallBombMultiplier = 0.5f;

	public float JumpTorqueScale = 0.1f;

	public AnimationCurve JumpRadiusByDuration = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve JumpForceByRadius = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// Null when not charging; otherwise holds the raw charge, capped at MaxJumpRadius times
	/// JumpMultiplier.
	/// </summary>
	float? ChargingJumpRadius;
	public float JumpRadius
	{
		get
		{
			if (!ChargingJumpRadius.HasValue)
			{
				return 0;
			}

			// Maps the charge's fraction of its cap through the curve and scales it back, so with
			// the linear default the radius equals the charge.
			return JumpRadiusByDuration.Evaluate(ChargingJumpRadius.Value / MaxJumpRadius / JumpMultiplier) * MaxJumpRadius * JumpMultiplier;
		}
	}

	float JumpMultiplier
	{
		get
		{
			if (CanSuperJump)
			{
				return 1;
			}

			return SmallBombMultiplier;
		}
	}

	void Update () 
	{
	
	}

	void FixedUpdate()
	{
		if (CanBoost && Input.GetButton ("Jump"))
		{
			if (ChargingJumpRadius.HasValue)
			{
				ChargingJumpRadius = Mathf.Min (MaxJumpRadius * JumpMultiplier, ChargingJumpRadius.Value + Time.deltaTime * JumpRadiusRate);
			}
			else
			{
				// The first held step starts the charge at zero, so the release that follows
				// triggers DoJump.
				ChargingJumpRadius = 0;
			}
		}
		else
		{
			if (ChargingJumpRadius.HasValue)
			{
				DoJump();
			}
			ChargingJumpRadius = null;
		}
	}

	void DoJump ()
	{
		var epicentre = this.collider2D.attachedRigidbody.worldCenterOfMass;
		// Sorts hits by distance, then keeps only the nearest hit per rigidbody, so a planet with
		// several colliders is pushed only once.
		var Things = Physics2D.CircleCastAll(epicentre, JumpRadius, Vector2.zero, 0, LayerMask.GetMask (new [] {"planets"}))
			.OrderBy (o => (o.point - epicentre).magnitude)
				.GroupBy (o => o.rigidbody)
				.Select (o => o.First ())
				.ToArray ();

		if (Things.Length > 0)
		{
			var BestMag = JumpForceByRadius.Evaluate (Mathf.InverseLerp (0, MaxJumpRadius * JumpMultiplier, JumpRadius)) * MaxJumpForce * JumpMultiplier;

			float TotalMassScale = 0;
			foreach (var t in Things)
			{
				TotalMassScale += Fg (t.rigidbody);
			}

			foreach (var t in Things)
			{
				// Splits the bomb's force among planets by each one's share of mass product over
				// squared distance, so near, heavy planets take most of it.
				var Scale = Fg (t.rigidbody) / TotalMassScale;
				var TrueMag = BestMag * Scale;

				var normal = t.normal;
				var pos = t.point;

				this.collider2D.attachedRigidbody.AddForceAtPosition (normal * TrueMag, pos, ForceMode2D.Impulse);
				t.rigidbody.AddForceAtPosition (normal * TrueMag * -1, pos, ForceMode2D.Impulse);
			}
			this.collider2D.attachedRigidbody.AddTorque (BestMag * JumpTorqueScale, ForceMode2D.Impulse);

			if (OnRelease != null)
			{
				OnRelease(true);
			}
		}
		else
		{
			if (OnRelease != null)
			{
				OnRelease(false);
			}
		}
	}

	public void GiveThing()
	{
		Collected++;
	}

	float Fg(Rigidbody2D body)
	{
		var Vec = body.worldCenterOfMass - this.collider2D.attachedRigidbody.worldCenterOfMass;

		return (this.collider2D.attachedRigidbody.mass * body.mass) / (Vec.magnitude * Vec.magnitude);
	}
}
