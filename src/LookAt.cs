/*
 * After updates, rotates this object about z so its local x axis points at the target.
 */
using UnityEngine;

public class LookAt : MonoBehaviour 
{
	public GameObject ToLookAt;

	void LateUpdate () 
	{
		if (ToLookAt != null)
		{
			var Diff = ToLookAt.transform.position - this.transform.position;

			var Angle = Mathf.Atan2(Diff.y, Diff.x);

			this.transform.rotation = Quaternion.Euler (0, 0, Angle * Mathf.Rad2Deg);
		}
	}
}
