/*
 * Switches an icon between normal and red particle effects, showing red for one second each time
 * it is flagged.
 */
using UnityEngine;
	
//////////////////////////////////////////////////////////////
// MONOBEHAVIOUR: EnergyIcon 
	
public class EnergyIcon : MonoBehaviour {

	public GameObject normalParticles;
	public GameObject redParticles;

	private bool showingRedParticles=false;

	// Use this for initialization
	void Start () {
		normalParticles.SetActive (false);
		redParticles.SetActive (false);
	}

	public void activateNormalParticles(bool b){
		normalParticles.SetActive (b);
	}

	public void showRedParticlesForASecond(){
		// The sound plays on every call, but the red swap and its timer start only if red is not
		// already showing.
		MusicManager.instance.noMoneySfx ();
		if (!showingRedParticles) {
			showingRedParticles=true;
			normalParticles.SetActive (false);
			redParticles.SetActive (true);
			Invoke ("returnToNormal",1f);
		}
	}
 
	public void returnToNormal(){
		// Cancels any pending timer, so a direct call is not followed by a second, delayed reset.
		// Normal particles are always switched on afterwards.
		CancelInvoke ();
		showingRedParticles = false;
		normalParticles.SetActive (true);
		redParticles.SetActive (false);
	}

}
