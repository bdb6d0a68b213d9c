/*
 * At start, sets the attached rigidbody's mass to Density times the collider's area. Circles use
 * an ellipse from the bounds, polygons use the shoelace formula on world-space points, and other
 * colliders use the bounds rectangle.
 */
using UnityEngine;

public class DensitySim : MonoBehaviour 
{
	public float Density = 5;

	void Start()
	{
		var Col = GetComponent <Collider2D> ();
		if (Col != null)
		{
			float Mass = 0;

			if (Col is CircleCollider2D)
			{
				Mass = Density * Mathf.PI * Col.bounds.size.x * Col.bounds.size.y / 4;
			}
			else if (Col is PolygonCollider2D)
			{
				var Poly = (PolygonCollider2D) Col;
				var Points = Poly.points;
				var Matrix = this.transform.localToWorldMatrix;

				for (int i = 0; i < Points.Length; i++)
				{
					// Moving the points to world space lets the object's scale change the area.
					Points[i] = Matrix.MultiplyPoint3x4 (Points[i]);
				}

				float area = 0;
				int j = Points.Length - 1;
				for (int i = 0; i < Points.Length; i++)
				{
					// Shoelace term pairing each vertex with the one before it; a unit square sums
					// to -2, halves to -1, and Abs gives 1.
					area += (Points[j].x + Points[i].x) * (Points[j].y - Points[i].y);
					j = i;
				}
				area /= 2;
				Mass = Mathf.Abs(area) * Density;
			}
			else
			{
				Mass = Col.bounds.size.x * Col.bounds.size.y * Density;
			}

			var RigidBody = Col.attachedRigidbody;
			if (RigidBody != null)
			{
				RigidBody.mass = Mass;
			}
		}
	}
}
