/*
 * Loads the next scene in build order as soon as this starts.
 */
using UnityEngine;

public class NextScene : MonoBehaviour 
{
	void Start()
	{
		Application.LoadLevel (Application.loadedLevel + 1);
	}
}
