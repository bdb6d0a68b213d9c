/*
 * After updates, copies the target's x and y onto this object, keeping its own z.
 */
using UnityEngine;

public class LockToPlayer : MonoBehaviour 
{
	public GameObject LockTo;

	void LateUpdate () 
	{
		if (LockTo != null)
		{
			this.transform.position = new Vector3 (LockTo.transform.position.x, LockTo.transform.position.y, this.transform.position.z);
		}
	}
}
