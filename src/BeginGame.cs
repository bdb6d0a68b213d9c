/*
 * Loads the next scene in build order when the Jump button is pressed.
 */
using UnityEngine;

public class BeginGame : MonoBehaviour 
{
	void Update()
	{
		if (Input.GetButtonDown ("Jump"))
		{
			Application.LoadLevel (Application.loadedLevel + 1);
		}
	}
}
