/*
 * Shows a debug panel of buttons that trigger game, spawn and maze actions directly. The managers
 * are looked up by name one second after start, and the labels are drawn only after that lookup.
 */
using UnityEngine;

public class DebugScript : MonoBehaviour {
	private GameManagerScript gm;
	private SpawnManager sm;
	private MazeManager mm;

	private float w;
	private float h;
	private float l;
	private bool light;
	private bool chaos;
	private bool laser;
	private bool ok;

	void Start () {
		Invoke ("initD",1);
	}

	private void initD(){
		gm  = GameObject.Find ("GameManager").GetComponent<GameManagerScript>();
		mm  = GameObject.Find ("MazeManager").GetComponent<MazeManager>();
		sm  = GameObject.Find ("SpawnManager").GetComponent<SpawnManager>();

		// Buttons are one fifth of the screen wide and one tenth of the screen high. The left
		// column is at x = 0, and the right column is at l = width - w.
		w = Screen.width/5f;
		h = Screen.height/10f;
		l = Screen.width-w;

		ok = true;
	}

	void OnGUI(){
		if(GUI.Button(new Rect(0, h, w, h), "Init")) {
			sm.activateTunnelParticles ();
			sm.beginSpawnObjects ();
			sm.beginSpawnTunnels (2);
		}
		if(GUI.Button(new Rect(0, h*2, w, h), "pCam")) {
			gm.moveCamToP ();
		}
		if(GUI.Button(new Rect(0, h*3, w, h), "Lights")) {
			// Each toggle flag starts false, so the first press activates the effect and the next
			// press deactivates it.
			if(light)
				sm.deactivateLightParticles ();
			else
				sm.activateLightParticles ();
			light = !light;
		}
		if(GUI.Button(new Rect(0, h*4, w, h), "Chaos")) {
			if(chaos)
				sm.deactivateChaosParticles ();
			else
				sm.activateChaosParticles ();
			chaos = !chaos;
		}
		if(GUI.Button(new Rect(0, h*5, w, h), "Laser")) {
			if(laser)
				sm.deactivateLaserEffect ();
			else
				sm.activateLaserEffect (100);
			laser = !laser;
		}
		if(GUI.Button(new Rect(0, h*6, w, h), "stageUp")) {
			gm.next ();
		}
		if(GUI.Button(new Rect(0, h*7, w, h), "rmPhys")) {
			Time.timeScale = 0;
			// Removes the rigidbody and collider from every object tagged "maze".
			foreach(GameObject g in GameObject.FindGameObjectsWithTag("maze")){
				if(g.rigidbody!=null)
					Destroy(g.rigidbody);
				if(g.collider!=null)
					Destroy(g.collider);
			}
			Time.timeScale = 1;
		}
		
		if(GUI.Button(new Rect(l, h, w, h), "toWhite")) {
			sm.toWhite();
		}
		if(GUI.Button(new Rect(l, h*2, w, h), "toBlack")) {
			sm.toBlack();
		}
		if(GUI.Button(new Rect(l, h*3, w, h), "moveC")) {
			gm.startMovingCamera ();
		}
		if(GUI.Button(new Rect(l, h*4, w, h), "stopC")) {
			gm.stopMovingCamera ();
		}
		if(GUI.Button(new Rect(l, h*5, w, h), "speed++")) {
			mm.increaseCameraTargetSpeed();
		}
		if(GUI.Button(new Rect(l, h*6, w, h), "eXplode")) {
			mm.explodeMaze();
		}
		if(GUI.Button(new Rect(l, h*7, w, h), "antiAl")) {
			// Doubling modulo 16 steps the setting through 2, 4, 8 and then 0.
			QualitySettings.antiAliasing = (QualitySettings.antiAliasing*2)%16;
		}
		if(GUI.Button(new Rect(l, h*8, w, h), "reset")) {
			gm.reset();
		}
		// The readouts sit in row 9 at offsets of 0.3 rows, so they overlap each other.
		if(ok)
			GUI.Label(new Rect(l, h*9, w, h), mm.getCameraCurrentSpeed()+"");
		if(ok)
			GUI.Label(new Rect(l, h*9.3f, w, h), "a: "+QualitySettings.antiAliasing);
		if(ok)
			GUI.Label(new Rect(l, h*9.6f, w, h), "stage: "+gm.getStage());
	}
}
