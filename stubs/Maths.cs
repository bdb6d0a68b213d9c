// A stand-in of the engine's maths (UnityEngine), our own code: flat, turning about z alone. It leaves out
// all that nothing here calls.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float) Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Abs (float f) => Math.Abs (f);

		public static float Min (float a, float b) => Math.Min (a, b);

		public static float Max (float a, float b) => Math.Max (a, b);

		public static float Cos (float f) => (float) Math.Cos (f);

		public static float Sin (float f) => (float) Math.Sin (f);

		public static float Atan2 (float y, float x) => (float) Math.Atan2 (y, x);

		/// <summary>
		/// Ties go to the even number.
		/// </summary>
		public static int RoundToInt (float f) => (int) Math.Round (f);

		/// <summary>
		/// The gap is a fixed 1e-6 whatever the size of a and b, unlike Unity, which scales the
		/// tolerance with the larger magnitude.
		/// </summary>
		public static bool Approximately (float a, float b) => Math.Abs (a - b) < 1e-6f;

		/// <summary>
		/// Where value lies from a to b, clamped to 0..1.
		/// </summary>
		public static float InverseLerp (float a, float b, float value) => a == b ? 0 : Math.Clamp ((value - a) / (b - a), 0, 1);

		/// <summary>
		/// A critically damped ease toward target, near it after about smoothTime.
		/// </summary>
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime)
		{
			// Uses the exact exponential, with no maxSpeed clamp and no stop at the target, unlike
			// Unity's SmoothDamp, which approximates the decay and snaps to the target when it
			// would overshoot.
			var Omega = 2 / smoothTime;
			var Decay = (float) Math.Exp (-Omega * Time.deltaTime);
			var Change = current - target;
			var Temp = (currentVelocity + Omega * Change) * Time.deltaTime;
			currentVelocity = (currentVelocity - Omega * Temp) * Decay;
			return target + (Change + Temp) * Decay;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2 ();

		public float magnitude => (float) Math.Sqrt (x * x + y * y);

		public Vector2 normalized => magnitude > 0 ? this / magnitude : zero;

		public static float Dot (Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);

		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);

		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);

		public static Vector2 operator * (float d, Vector2 a) => a * d;

		public static Vector2 operator / (Vector2 a, float d) => new Vector2 (a.x / d, a.y / d);

		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);

		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);

		public override string ToString () => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);

		public override string ToString () => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	/// <summary>
	/// A turn about z alone, in degrees.
	/// </summary>
	public struct Quaternion
	{
		float Z;

		public static Quaternion identity => new Quaternion ();

		/// <summary>
		/// Only the z angle is kept and x and y are ignored, unlike Unity, which turns about all
		/// three axes.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) => new Quaternion { Z = z };

		public Vector3 eulerAngles => new Vector3 (0, 0, (Z % 360 + 360) % 360);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			float Cos = Mathf.Cos (q.Z * Mathf.Deg2Rad), Sin = Mathf.Sin (q.Z * Mathf.Deg2Rad);
			return new Vector3 (Cos * v.x - Sin * v.y, Sin * v.x + Cos * v.y, v.z);
		}
	}

	/// <summary>
	/// Scale, then turn about z, then move.
	/// </summary>
	public struct Matrix4x4
	{
		Vector3 Move;
		Quaternion Turn;
		Vector3 Scale;

		internal Matrix4x4 (Vector3 move, Quaternion turn, Vector3 scale)
		{
			Move = move;
			Turn = turn;
			Scale = scale;
		}

		public Vector3 MultiplyPoint3x4 (Vector3 point) => Move + Turn * new Vector3 (point.x * Scale.x, point.y * Scale.y, point.z * Scale.z);
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;
	}

	/// <summary>
	/// A straight line between two keys, held outside them.
	/// </summary>
	public class AnimationCurve
	{
		float TimeStart, ValueStart, TimeEnd, ValueEnd;

		public static AnimationCurve Linear (float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { TimeStart = timeStart, ValueStart = valueStart, TimeEnd = timeEnd, ValueEnd = valueEnd };
		}

		public float Evaluate (float time) => ValueStart + (ValueEnd - ValueStart) * Mathf.InverseLerp (TimeStart, TimeEnd, time);
	}
}
