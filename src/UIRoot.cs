/*
 * Each frame, rewrites three labels from Player: the collected count, the bomb prompt for the
 * current unlock level and a hint for the next goal. Placeholder text is shown when no player is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoot : MonoBehaviour 
{
	public Player Player;
	public Text Collected;
	public Text BoostNotifier;
	public Text Hint;

	void Update () 
	{
		if (Player != null)
		{
			Collected.text = "x" + Player.Collected;
		}
		else
		{
			Collected.text = "x0";
		}

		// The super bomb is checked first, so the higher unlock wins.
		if (Player != null && Player.CanSuperJump)
		{
			BoostNotifier.text = "HOLD SPACEBAR: <color=#174782ff>SUPER GRAVITY BOMB</color>";
		}
		else if (Player != null && Player.CanBoost)
		{
			BoostNotifier.text = "HOLD SPACEBAR: <color=#ff0000ff>GRAVITY BOMB</color>";
		}
		else
		{
			BoostNotifier.text = "HOLD SPACEBAR: ???";
		}

		// The checks run from the lowest unlock upward, so only the first unmet goal is shown.
		if (Player != null && !Player.CanBoost)
		{
			Hint.text = "COLLECT <color=#174782ff>BLUE</color> TO POWER UP FOR TAKEOFF";
		}
		else if (Player != null && !Player.CanSuperJump)
		{
			Hint.text = "COLLECT MORE <color=#174782ff>BLUE</color> TO POWER UP FOR DEEP SPACE";
		}
		else if (Player != null && !Player.HasSensor)
		{
			Hint.text = "COLLECT MORE <color=#174782ff>BLUE</color> TO ACTIVATE DEEP SPACE SENSORS";
		}
		else if (Player != null)
		{
			Hint.text = "FOLLOW <color=#174782ff>SENSOR ARROW</color> TO FIND <color=#00ff00ff>GREEN DRAGON</color>";
		}
		else
		{
			Hint.text = "???";
		}
	}
}
