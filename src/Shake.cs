/*
 * Each frame, jitters the object within Magnitude of its starting position in x and y.
 */
using UnityEngine;

public class Shake : MonoBehaviour 
{
	Vector3 OriginalPos;

	public float Magnitude;

	void Start()
	{
		this.OriginalPos = this.transform.position;
	}

	void Update () 
	{
		this.transform.position = this.OriginalPos + (Vector3)(Random.insideUnitCircle * Magnitude);
	}
}
