/*
 * Creates three pooled missiles and, while launching is on, fires each one from this object's
 * position on its own timer. The first launches come after 2, 6 and 12 seconds. After that, each
 * missile waits a new delay of 3, 4 or 5 seconds, because the integer Random.Range never returns
 * its max. A timer only runs while its missile is idle, so each delay counts from when that
 * missile was reset.
 */
using UnityEngine;

public class MissileManager : MonoBehaviour {
	
	public GameObject missilePrefab;
	
	MissileScript[] missiles;
	MazeManager mazeManager;
	
	/// <summary>
	/// Static, so starting or stopping launches affects every MissileManager.
	/// </summary>
	private static bool isLaunching = false;
	private int currentMissile = 1;
	private float missile1Timer = 0;
	private float missile2Timer = 0;
	private float missile3Timer = 0;
	private float missile1Delta = 2;
	private float missile2Delta = 6;
	private float missile3Delta = 12;
	
	public void init(MazeManager mazeM) {
	
		mazeManager = mazeM;
		missiles = new MissileScript[3];
		
		missiles[0] = (Instantiate(missilePrefab) as GameObject).GetComponent<MissileScript>();
		missiles[0].init(this, mazeManager);
		missiles[1] = (Instantiate(missilePrefab) as GameObject).GetComponent<MissileScript>();
		missiles[1].init(this, mazeManager);
		missiles[2] = (Instantiate(missilePrefab) as GameObject).GetComponent<MissileScript>();
		missiles[2].init(this, mazeManager);
	}
	

	public void startLaunching() {
		isLaunching = true;
	}
	
	/// <summary>
	/// The delays are kept. Missiles already in flight stop where they are, since eUpdate no longer
	/// calls sM_Update.
	/// </summary>
	public void stopLaunching() {
		isLaunching = false;	
		missile1Timer = 0;
		missile2Timer = 0;
		missile3Timer = 0;
	}
	
	public void eUpdate() {
		if(isLaunching == true) {
			
			missiles[0].sM_Update();
			missiles[1].sM_Update();
			missiles[2].sM_Update();
			
			if(!missiles[0].hasLaunched) {
				missile1Timer += Time.deltaTime;
					
				if(missile1Timer > missile1Delta && !missiles[0].hasLaunched) {
					missile1Timer = 0;
					missile1Delta = Random.Range(3, 6);
					missiles[0].launch(transform.position);
				}
			}
			
			if(!missiles[1].hasLaunched) {
				missile2Timer += Time.deltaTime;
					
				if(missile2Timer > missile2Delta && !missiles[1].hasLaunched) {
					missile2Timer = 0;
					missile2Delta = Random.Range(3, 6);
					missiles[1].launch(transform.position);
				}	
			}
			
			if(!missiles[2].hasLaunched) {
				missile3Timer += Time.deltaTime;
					
				if(missile3Timer > missile3Delta && !missiles[2].hasLaunched) {
					missile3Timer = 0;
					missile3Delta = Random.Range(3, 6);
					missiles[2].launch(transform.position);
				}	
			}
		}
	}
}
