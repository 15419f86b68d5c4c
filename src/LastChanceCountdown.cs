/*
 * Ten-second countdown shown on this object's UILabel. When it reaches zero it refuses the last
 * chance through the game manager and resets itself. beginCountDown needs Start to have run first,
 * because l is fetched there.
 */
using UnityEngine;

public class LastChanceCountdown : MonoBehaviour
{

	
	private bool tick;
	private float timer = 0;
	private int countDownValue;
	private GameManagerScript gm;
	private UILabel l;

	private void Start ()
	{

		l = GetComponent<UILabel> ();
	   
	}
    
    
	public void beginCountDown (GameManagerScript g)
	{
		gm = g;
		timer = 0;
		countDownValue = 10;
		l.text = countDownValue.ToString ();
		tick = true;

	}

	public void pauseCountDown ()
	{
		tick = false;
	}

	public void resumeCountDown ()
	{
		// An expired or reset countdown stays stopped.
		if (countDownValue > 0) {
			tick = true;
		}
	}

	public void resetCountDown ()
	{
		timer = 0;
		countDownValue = 0;
		l.text = countDownValue.ToString ();
		tick = false;
	}

	private void Update ()
	{
		if (tick) {
			timer += Time.deltaTime;
			if (timer >= 1) {
				// Resetting to 0 rather than subtracting drops the leftover fraction, so each step
				// lasts slightly over a second.
				timer = 0;
				countDownValue--;
				l.text = countDownValue.ToString ();
				if (countDownValue <= 0) {

					gm.refuseLastChance ();
					// The reset zeroes the count and stops ticking, so the refusal fires only
					// once.
					resetCountDown ();
				}
			}
		}

	}
}
