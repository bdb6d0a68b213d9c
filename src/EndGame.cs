/*
 * Loads the next scene in build order while any collider stays in its trigger.
 */
using UnityEngine;

public class EndGame : MonoBehaviour 
{
	void OnTriggerStay2D(Collider2D other)
	{
		Application.LoadLevel (Application.loadedLevel + 1);
	}
}
