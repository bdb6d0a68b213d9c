/*
 * Gives a touching Player one item and destroys itself; Taken stops a repeat before destruction.
 */
using UnityEngine;

public class Collectible : MonoBehaviour 
{
	bool Taken;

	void OnTriggerStay2D(Collider2D other)
	{
		Player p = other.GetComponent<Player> ();
		if (p != null && !Taken)
		{
			Taken = true;
			p.GiveThing ();

			Destroy (this.gameObject);
		}
	}
}
