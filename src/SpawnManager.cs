/*
 * Drives the maze level's music-reactive visuals: palette colours for materials, particles, flares
 * and camera, a pool of drifting cubes, tunnel prefabs, a laser and a fade between the normal and
 * white-background looks. initialize must run first, because it resolves the scene references and
 * ends by calling reset, which every other method relies on. After that, the owner calls sUpdate
 * once per frame, and the activate, begin and deactivate methods only set flags or schedule work
 * that sUpdate, Invoke or a coroutine carries out. The two fade coroutines share pWhite, so a fade
 * reversed midway resumes from the current blend instead of jumping.
 */
using UnityEngine;
using System.Collections;

public class SpawnManager: MonoBehaviour {

	/// <summary>
	/// When set, initialization, reset, tunnel and cube spawns and the fade coroutines write trace
	/// messages to the Unity console.
	/// </summary>
	public bool DEBUGMODE;

	private MazeManager.GameType gType;

	public Material mainMat;
	public Material playerMat;
	public Material arrowsMat;
	public Material laserMat;
	public Material spawnedObjectsMat;

	public GameObject laserObject;
	/// <summary>
	/// Seven-key colour gradient rebuilt by reset; sUpdate samples it for the laser colour and for
	/// the MINIMAL main-material cycle.
	/// </summary>
	private Gradient g;
	private GradientColorKey[] gck;
	private GradientAlphaKey[] gak;
	private Rotate laserRotateScript;


	public GameObject spawnedCubePrefab;
	/// <summary>
	/// Fixed pool created once in initialize; cubes are only moved and rescaled, never created or
	/// destroyed afterwards.
	/// </summary>
	private GameObject[] spawnedObject;
	/// <summary>
	/// Count of spawns since reset; modulo MAX_SPAWNED_OBJECTS it picks the next pool slot, so the
	/// sixth spawn reuses cube 0.
	/// </summary>
	private int totalSpawnedObjects;
	/// <summary>
	/// Sizes the pool, but sUpdate rescales slots 0 to 4 by explicit index, so changing it needs
	/// matching edits there.
	/// </summary>
	private int MAX_SPAWNED_OBJECTS = 5;
	private GameObject spawnedTunnelObject;
	private int tunnelType;

	private float spawnObjectTimer;
	/// <summary>
	/// Seconds until the next cube spawn: 7 after reset, then redrawn between 4 and 6 after each
	/// spawn.
	/// </summary>
	private float spawnObjectDelta = 7.0f;

	
	public GameObject endParticleEffect;
	public GameObject endExtendedParticleEffect;

	public GameObject tunnelParticleEffect;
	public GameObject chaosParticleEffect;
	
	public GameObject lightParticleEffect;

	public GameObject light;
	private Light l;
	private float lightNormalIntensity = 2.0f;

	public GameObject squareTunnelPrefab; 
	public GameObject pentaTunnelPrefab; 
	public GameObject hexaTunnelPrefab; 
	public GameObject octaTunnelPrefab;
	public GameObject circleTunnelPrefab; 

	private ParticleSystem endParticleSystem;
	private ParticleSystem endExtendedParticleSystem;

	private ParticleSystem tunnelParticleSystem;
	private ParticleSystem chaosParticleSystem;
	private ParticleSystem chaosParticleSystem2;

	private ParticleSystem lightParticleSystem;
	
	// lerp between black and white
	private Color cameraBgColor;
	private Color endParticleColor;
	private Color endExtendedParticleColor;
	private Color tunnelParticleColor;
	private Color chaosParticleColor;
	private Color chaosParticle2Color;
	private Color lightParticleColor;
	private Color mainMatNormalColor;
	private Color mainMatBlackColor;
	private Color spawnedObjectsNormalColor;
	private Color spawnedObjectsBlackColor;
	private Color blackCustomColor;
	private Color playerMatNormalColor;
	private Color playerMatBlackColor;
	private Color arrowsMatNormalColor;
	private Color arrowsMatBlackColor;
	/// <summary>
	/// Fade progress on a 0 to 255 scale, divided by 255 to give the Color.Lerp factor; 0 means
	/// normal colours, 255 means white background.
	/// </summary>
	private float pWhite;

	private bool chaosParticleEffectOn;
	private bool lightParticleEffectOn;
	private bool lightInTimeWithMusic;
	private bool spawnObjectsOn;
	private bool laserEffectOn;

	/// <summary>
	/// Side for the next cube spawn; it flips after every spawn, and reset sets it false so the
	/// first cube takes the x range -16 to 7.
	/// </summary>
	private bool spawnLeftObject;

	private Color ambientLightHyperColor;
	private Color ambientLightMinimalColor;
	
	private bool mainMatColorLerpMinimal;
	private float mainMatColorLerpMinimalTimer;
	private float mainMatColorLerpMinimalCounter;
	
	private Color cameraColorGray;
	
	private Camera camera;
	private Transform cameraTransform;

	private Color endFlareNormalColor;
	private Color endFlareBlackColor;
	private LensFlare endFlare;
	
	private Color playerFlareNormalColor;
	private Color playerFlareBlackColor;
	private LensFlare playerFlare;
	
	private bool stroboMode;
	
	/// <summary>
	/// Sets up the palette, scene references, cube pool and gradient arrays, then calls reset to
	/// apply the starting state; player must have a LensFlare on itself or a child.
	/// </summary>
	public void initialize(MazeManager.GameType gameType, GameObject player) {
		// initialize custom colors

		mainMatBlackColor = convertColor(20, 0, 0);
		spawnedObjectsBlackColor = convertColor(30, 0, 0);
		blackCustomColor = convertColor(30, 10, 10, 255);

		endFlareBlackColor = convertColor(50, 10, 15);
		playerFlareBlackColor = convertColor(20, 200, 200);

		playerMatBlackColor = convertColor(45, 40, 100);
		arrowsMatBlackColor = convertColor(70, 128, 170);

		cameraColorGray = convertColor(20, 20, 40);


		gType = gameType;
		
		// Only EXTREME selects the extreme palette; every other game type gets the indie colours.
		string color = "indie";

		if (gType == MazeManager.GameType.EXTREME)
			color = "extreme";

		if (color == "indie") {
			cameraBgColor = convertColor(10, 10, 50);
			mainMatNormalColor = convertColor(170, 255, 255);
			spawnedObjectsNormalColor = convertColor(250, 150, 220);

			endFlareNormalColor = convertColor(50, 163, 163);
			playerFlareNormalColor = convertColor(120, 255, 230);
			
			playerMatNormalColor = convertColor(90, 190, 150);
			arrowsMatNormalColor = convertColor(128, 255, 255);

			endParticleColor = convertColor(0, 105, 154);
			endExtendedParticleColor = convertColor(230, 195, 255);
			
			tunnelParticleColor = convertColor(100, 225, 255);
			chaosParticleColor = convertColor(240, 200, 210);
			chaosParticle2Color = convertColor(80, 255, 195);
			lightParticleColor = convertColor(236, 186, 222, 128);

			ambientLightHyperColor = convertColor(150, 210, 255);

		} else if (color == "anni90") {
			cameraBgColor = convertColor(0, 30, 30);
			cameraBgColor = Color.black;
			mainMatNormalColor = convertColor(142, 142, 255);
			spawnedObjectsNormalColor = convertColor(142, 142, 255);

			endFlareNormalColor = convertColor(235, 140, 255);
			playerFlareNormalColor = convertColor(120, 255, 230);
			
			playerMatNormalColor = convertColor(90, 190, 150);
			arrowsMatNormalColor = convertColor(0, 230, 160);

			endParticleColor = convertColor(0, 0, 255);
			endExtendedParticleColor = convertColor(150, 0, 255);
			
			tunnelParticleColor = convertColor(110, 0, 200);
			chaosParticleColor = convertColor(220, 0, 255);
			chaosParticle2Color = convertColor(0, 255, 117);
			lightParticleColor = convertColor(114, 121, 255);

			ambientLightHyperColor = convertColor(200, 75, 255);

		} else if (color == "arancio") {
			cameraBgColor = convertColor(0, 30, 0);
			mainMatNormalColor = convertColor(255, 150, 100);

			endFlareNormalColor = convertColor(255, 170, 43);
			playerFlareNormalColor = convertColor(120, 255, 230);
			
			playerMatNormalColor = convertColor(90, 190, 150);
			arrowsMatNormalColor = convertColor(0, 230, 160);

			endParticleColor = convertColor(255, 132, 0);
			endExtendedParticleColor = convertColor(80, 255, 190);
			
			tunnelParticleColor = convertColor(80, 255, 190);
			chaosParticleColor = convertColor(255, 220, 144);
			chaosParticle2Color = convertColor(64, 223, 117);
			lightParticleColor = convertColor(114, 121, 255);

			ambientLightHyperColor = convertColor(255, 255, 100);
		} else if (color == "extreme") {
			cameraBgColor = convertColor(40, 20, 10);
			mainMatNormalColor = convertColor(255, 80, 80);
			endFlareNormalColor = convertColor(240, 135, 100);
			spawnedObjectsNormalColor = convertColor(240, 100, 40);

			playerFlareNormalColor = convertColor(120, 255, 230);
			
			playerMatNormalColor = convertColor(90, 190, 150);
			arrowsMatNormalColor = convertColor(128, 255, 255);

			endParticleColor = convertColor(255, 90, 0);
			endExtendedParticleColor = convertColor(160, 28, 28);
			
			tunnelParticleColor = convertColor(150, 50, 50);
			chaosParticleColor = convertColor(255, 60, 60);
			chaosParticle2Color = convertColor(95, 31, 00);
			lightParticleColor = convertColor(133, 121, 210);

			ambientLightHyperColor = convertColor(128, 128, 128);
		}

		// Applied by reset only when the game type is MINIMAL, whatever palette was chosen.
		ambientLightMinimalColor = convertColor(100, 220, 240);

		if (DEBUGMODE)
			Debug.Log("Spawn Manager init begin");
		
		// get starting references

		camera = GameObject.Find("cam").GetComponent<Camera>();
		// These lookups need scene objects named "cam" (holding a Camera) and "MainCamera"; cube
		// and tunnel spawns are placed 300 units below this transform's z.
		cameraTransform = GameObject.Find("MainCamera").transform;
		
		// lightNormalIntensity (2.0) is the resting level that reset and
		// deactivateLightInTimeWithMusic restore; sUpdate raises it to 3.0 on loud beats.
		l = light.GetComponent<Light>();
		l.intensity = lightNormalIntensity;

		endParticleSystem = endParticleEffect.GetComponent<ParticleSystem>();
		endExtendedParticleSystem = endExtendedParticleEffect.GetComponent<ParticleSystem>();
		tunnelParticleSystem = tunnelParticleEffect.GetComponent<ParticleSystem>();
		chaosParticleSystem = chaosParticleEffect.GetComponent<ParticleSystem>();
		// The chaos effect must have a child named "chaosParticles2" with its own ParticleSystem;
		// it gets its own palette colour and fades with the rest.
		chaosParticleSystem2 = chaosParticleEffect.transform.FindChild("chaosParticles2").gameObject.GetComponent<ParticleSystem>();
		lightParticleSystem = lightParticleEffect.GetComponent<ParticleSystem>();
		
		endFlare = endParticleEffect.GetComponent<LensFlare>();
		playerFlare = player.GetComponentInChildren<LensFlare>();

		laserRotateScript = laserObject.GetComponent<Rotate> ();

		// Queue 0 sorts both chaos particle renderers before the standard geometry queues, so they
		// draw first.
		chaosParticleEffect.renderer.material.renderQueue = 0;
		chaosParticleEffect.transform.FindChild("chaosParticles2").gameObject.renderer.material.renderQueue = 0;

		// Cubes are instantiated here and only here, so reset and sUpdate assume these five exist.
		spawnedObject = new GameObject[MAX_SPAWNED_OBJECTS];
		for (int i = 0; i<MAX_SPAWNED_OBJECTS; i++) 
			spawnedObject[i] = Instantiate(spawnedCubePrefab) as GameObject;

		g = new Gradient ();

		// Both branches allocate seven colour keys and two alpha keys, the sizes reset fills for
		// HYPER and MINIMAL.
		if (gType == MazeManager.GameType.HYPER) {
			gck = new GradientColorKey[7];
			gak = new GradientAlphaKey[2];
		} else {
			gck = new GradientColorKey[7];
			gak = new GradientAlphaKey[2];
		}

		// Applies the palette colours and clears all effect flags, which also gives the laser
		// gradient its keys.
		this.reset ();

		if (DEBUGMODE)
			Debug.Log ("Spawn Manager init end");
	}
	
	/// <summary>
	/// Returns the level to its starting look: cubes parked, tunnel removed, effects off, timers
	/// zeroed, palette colours restored and the gradient rebuilt.
	/// </summary>
	public void reset() {
		// Parks each pooled cube at its own spot at height 1000, e.g. cube 3 at (300, 1000, 0),
		// until sUpdate moves it.
		for (int i = 0; i<MAX_SPAWNED_OBJECTS; i++) 
			spawnedObject[i].transform.position = new Vector3(i*100, 1000.0f, 0.0f);

		totalSpawnedObjects = 0;

		// Cancels a tunnel still waiting on the 2-second delay from beginSpawnTunnels, so it
		// cannot appear after the reset.
		CancelInvoke ("spawnTunnel");
		if (spawnedTunnelObject != null)
			Destroy (spawnedTunnelObject);

		spawnLeftObject = false;

		tunnelParticleEffect.SetActive(false);
		chaosParticleEffect.SetActive(false);
		lightParticleEffect.SetActive(false);
		laserObject.SetActive (false);

		lightParticleEffectOn = false;
		chaosParticleEffectOn = false;
		lightInTimeWithMusic = false;
		l.intensity = lightNormalIntensity;

		laserEffectOn = false;
		
		spawnObjectsOn = false;
		spawnObjectTimer = 0.0f;
		
		// Any fade is treated as over, since pWhite is zeroed below, so the camera returns to the
		// palette background.
		camera.backgroundColor = cameraBgColor;

		mainMatColorLerpMinimal = false;
		mainMatColorLerpMinimalCounter = 0.0f;
		mainMatColorLerpMinimalTimer = 0.0f;

		// The first cube after a reset always waits the full 7 seconds.
		spawnObjectDelta = 7.0f;

		pWhite = 0.0f;
		tunnelType = 0;

		stroboMode = false;

		endExtendedParticleSystem.startColor = endExtendedParticleColor;
		endParticleSystem.startColor = endParticleColor;

		tunnelParticleSystem.startColor = tunnelParticleColor;
		chaosParticleSystem.startColor = chaosParticleColor;
		chaosParticleSystem2.startColor = chaosParticle2Color;
		lightParticleSystem.startColor = lightParticleColor;

		// Writing .color on these shared materials recolours every renderer that uses them, which
		// is how one call changes the whole maze.
		mainMat.color = mainMatNormalColor;
		spawnedObjectsMat.color = spawnedObjectsNormalColor;

		playerMat.color = playerMatNormalColor;
		arrowsMat.color = arrowsMatNormalColor;

		endFlare.color = endFlareNormalColor;
		playerFlare.color = playerFlareNormalColor;

		RenderSettings.ambientLight = ambientLightHyperColor;

		// Six evenly spaced keys, 0.16 apart, whose first and last colours are equal, so the
		// laser's ping-pong sweep meets the same colour at both ends.
		if (gType == MazeManager.GameType.HYPER) {
			gck [0].color = convertColor(255, 255, 128);
			gck [0].time = 0.0F;
			gck [1].color = convertColor(128, 255, 128);
			gck [1].time = 0.16F;
			gck [2].color = convertColor(128, 255, 255);
			gck [2].time = 0.32F;
			gck [3].color = convertColor(128, 128, 255);
			gck [3].time = 0.48F;
			gck [4].color = convertColor(255, 128, 255);
			gck [4].time = 0.64F;
			gck [5].color = convertColor(255, 128, 128);
			gck [5].time = 0.8F;
			gck [6].color = convertColor(255, 255, 128);
			gck [6].time = 1.0F;
			
			gak [0].alpha = 1.0F;
			gak [0].time = 0.0F;
			gak [1].alpha = 1.0F;
			gak [1].time = 1.0F;
		
		} else if (gType == MazeManager.GameType.MINIMAL) {
			gck [0].color = mainMatNormalColor;
			gck [0].time = 0.0F;
			gck [1].color = convertColor(142, 255, 255);
			gck [1].time = 0.16F;
			gck [2].color = convertColor(142, 255, 142);
			gck [2].time = 0.32F;
			gck [3].color = convertColor(255, 255, 142);
			gck [3].time = 0.48F;
			gck [4].color = convertColor(255, 142, 142);
			gck [4].time = 0.64F;
			gck [5].color = convertColor(255, 142, 255);
			gck [5].time = 0.8F;
			gck [6].color = mainMatNormalColor;
			gck [6].time = 1.0F;
			
			gak [0].alpha = 1.0F;
			gak [0].time = 0.0F;
			gak [1].alpha = 1.0F;
			gak [1].time = 1.0F;

			// The MINIMAL gradient starts and ends on mainMatNormalColor, so the ping-pong lerp
			// begins seamlessly from the material's resting colour.
			RenderSettings.ambientLight = ambientLightMinimalColor;
		}

		// The gradient is rebuilt on every reset. For types other than HYPER and MINIMAL, the keys
		// keep their default values.
		g.SetKeys(gck, gak);
		
		if (DEBUGMODE)
			Debug.Log ("Spawn Manager reset objects");
	}
	
	public void activateTunnelParticles() {
		tunnelParticleEffect.SetActive(true);
	}
	
	public void activateLightParticles() {
		lightParticleEffectOn = true;
		lightParticleEffect.SetActive(true);
	}
	
	/// <summary>
	/// Only arms the effect; sUpdate shows the chaos particles just on frames whose spectrum scale
	/// exceeds 0.3.
	/// </summary>
	public void activateChaosParticles() {
		chaosParticleEffectOn = true;
	}
	
	public void deactivateLightParticles() {
		lightParticleEffectOn = false;
		lightParticleEffect.SetActive(false);
	}
	
	public void deactivateChaosParticles() {
		chaosParticleEffectOn = false;
	}
	
	/// <summary>
	/// sUpdate then switches the light between 2.0 and 3.0 each frame; deactivation restores 2.0
	/// right away.
	/// </summary>
	public void activateLightInTimeWithMusic() {
		lightInTimeWithMusic = true;
	}
	
	public void deactivateLightInTimeWithMusic() {
		lightInTimeWithMusic = false;
		l.intensity = lightNormalIntensity;
	}
	
	/// <summary>
	/// Nothing but reset turns strobe mode off.
	/// </summary>
	public void activateStrobo() {
		stroboMode = true;
	}
	
	/// <summary>
	/// Starts the slow gradient cycle of mainMat in sUpdate; it runs until reset.
	/// </summary>
	public void activateMainMatColorLerpForMinimal() {
		mainMatColorLerpMinimal = true;
	}
	
	/// <summary>
	/// Spawning starts on the next sUpdate, with the first cube after spawnObjectDelta seconds, 7
	/// after a reset.
	/// </summary>
	public void beginSpawnObjects() {
		spawnObjectsOn = true;
	}

	/// <summary>
	/// Schedules one tunnel two seconds later; tType 0 to 4 picks square, penta, hexa, octa or
	/// circle, and reset cancels a pending call.
	/// </summary>
	public void beginSpawnTunnels(int tType) {
		tunnelType = tType;
		Invoke ("spawnTunnel", 2.0f);
	}
		
	/// <summary>
	/// Runs through Invoke by name, so renaming it breaks beginSpawnTunnels and reset; any earlier
	/// tunnel is destroyed first.
	/// </summary>
	private void spawnTunnel() {
		if (spawnedTunnelObject != null)
			Destroy (spawnedTunnelObject);

		if (tunnelType == 0)
			spawnedTunnelObject = Instantiate (squareTunnelPrefab) as GameObject;
		else if (tunnelType == 1)
			spawnedTunnelObject = Instantiate (pentaTunnelPrefab) as GameObject;
		else if (tunnelType == 2)
			spawnedTunnelObject = Instantiate (hexaTunnelPrefab) as GameObject;
		else if (tunnelType == 3)
			spawnedTunnelObject = Instantiate (octaTunnelPrefab) as GameObject;
		else if (tunnelType == 4)
			spawnedTunnelObject = Instantiate (circleTunnelPrefab) as GameObject;

		// A tunnelType outside 0 to 4 matches no branch, so no new tunnel is made.
		if (spawnedTunnelObject != null) 
			spawnedTunnelObject.transform.position = new Vector3(20.0f, 0.0f, cameraTransform.position.z - 300);

		if (DEBUGMODE)
			Debug.Log ("Spawn Manager: spawn tunnel");
	}

	/// <summary>
	/// Shows the laser and passes s to its Rotate component's speed; sUpdate then drives the laser
	/// colour each frame.
	/// </summary>
	public void activateLaserEffect(int s) {
		laserEffectOn = true;
		
		laserObject.SetActive(true);
		laserRotateScript.speed = s;
	}

	/// <summary>
	/// The laser stays visible while sUpdate fades its alpha out, and it is hidden only when the
	/// alpha reaches zero.
	/// </summary>
	public void deactivateLaserEffect() {
		laserEffectOn = false;
	}

	/// <summary>
	/// Stops the opposite fade first so the two coroutines never step pWhite in the same frames;
	/// both are started by name so StopCoroutine by name can find them.
	/// </summary>
	public void toBlack() {
		StopCoroutine ("toWhiteCoroutine");
		StartCoroutine ("toBlackCoroutine");
	}
	
	public void toWhite() {
		StopCoroutine ("toBlackCoroutine");
		StartCoroutine ("toWhiteCoroutine");
	}

	/// <summary>
	/// Per-frame update driven by the owner; it reads the music spectrum scale once and every
	/// effect below uses it, including the chaos particles, which are shown only while armed and
	/// the scale exceeds 0.3.
	/// </summary>
	public void sUpdate() {
		
		float scale = MusicManager.instance.getCurrentSpectrumScale();

		if (lightInTimeWithMusic) {
			// A scale of 0.5 or more counts as a beat, e.g. 0.62 gives intensity 3.0 and 0.41
			// gives 2.0.
			if (scale < 0.5f)
				l.intensity = lightNormalIntensity;
			else
				l.intensity = 3.0f;
		}

		if (mainMatColorLerpMinimal) {
			// color lerp for minimal
			mainMatColorLerpMinimalTimer += Time.deltaTime;
			// The counter grows 0.01 every 0.1 s of accumulated frame time, so one pass across the
			// gradient takes about 10 s before PingPong turns it back.
			if (mainMatColorLerpMinimalTimer >= 0.1f) {
				mainMatColorLerpMinimalTimer = 0.0f;
				
				mainMatColorLerpMinimalCounter += 0.01f;
				
				mainMat.color = g.Evaluate(Mathf.PingPong(mainMatColorLerpMinimalCounter, 1.0f));
			}
		}
		
		// On beats the background flashes gray, otherwise it returns to the palette colour.
		if (stroboMode) {
			if (scale >= 0.5f)
				camera.backgroundColor = Color.gray;
			else
				camera.backgroundColor = cameraBgColor;
		}
		
		// control chaos particles
		if (chaosParticleEffectOn && scale > 0.3f) 
			chaosParticleEffect.SetActive(true);
		else
			chaosParticleEffect.SetActive(false);
		
		// laser behaviour
		
		if (laserEffectOn) {
			// Colour sweeps the gradient and back every 2 s, while alpha pulses twice as fast,
			// rising and falling each second.
			Color temp = g.Evaluate(Mathf.PingPong(Time.time, 1.0F));
			float alfa = Mathf.PingPong(Time.time*2.0F, 1.0F);
			laserMat.color = new Color(temp.r, temp.g, temp.b, alfa);

		} else {
			
			// With the effect off, alpha falls by one per second, so a fully opaque laser fades in
			// about a second before the object is hidden.
			float a = laserMat.color.a;
			if (a > 0) {
				Color temp = g.Evaluate(Mathf.PingPong(Time.time, 1.0F));
				a -= Time.deltaTime;
				laserMat.color = new Color(temp.r, temp.g, temp.b, a);
			} else {
				laserObject.SetActive(false);
			}
		}
		
		// spawn objects

		if (spawnObjectsOn) {

			// Cube size follows the music but is clamped to 0.3 to 0.8, e.g. a scale of 0.95 gives
			// 0.8.
			float cubeScale = scale;

			if (cubeScale < 0.3f)
				cubeScale = 0.3f;
			if (cubeScale > 0.8f)
				cubeScale = 0.8f;
			
			// All five pooled cubes are resized every frame, whether or not they have been placed
			// yet.
			spawnedObject[0].transform.localScale = new Vector3(cubeScale, cubeScale, cubeScale);
			spawnedObject[1].transform.localScale = new Vector3(cubeScale, cubeScale, cubeScale);
			spawnedObject[2].transform.localScale = new Vector3(cubeScale, cubeScale, cubeScale);
			spawnedObject[3].transform.localScale = new Vector3(cubeScale, cubeScale, cubeScale);
			spawnedObject[4].transform.localScale = new Vector3(cubeScale, cubeScale, cubeScale);

			spawnObjectTimer += Time.deltaTime;
			
			// Leftover time past the threshold is dropped, since the timer restarts at zero rather
			// than subtracting the delta.
			if (spawnObjectTimer >= spawnObjectDelta) {
				spawnObjectTimer = 0.0f;
				spawnObjectDelta = Random.Range (4.0f, 6.0f);

				Vector3 spawnPosition = new Vector3 ();

				// Both sides share the y range 7 to 33 and a z 300 units below the camera; only
				// the x range differs.
				if (spawnLeftObject) {
					spawnPosition = new Vector3 (Random.Range (33.0f, 56.0f), Random.Range (7.0f, 33.0f), cameraTransform.position.z -300);
					if (DEBUGMODE)
						Debug.Log("Spawn Manager: spawn left object");
				} else {
					spawnPosition = new Vector3 (Random.Range (-16.0f, 7.0f), Random.Range (7.0f, 33.0f), cameraTransform.position.z -300);
					if (DEBUGMODE)
						Debug.Log("Spawn Manager: spawn right object");
				}
				// Round-robin reuse: with five cubes, spawn 7 moves cube 2 (7 % 5) to the new
				// spot.
				spawnedObject [totalSpawnedObjects % MAX_SPAWNED_OBJECTS].transform.position = spawnPosition;

				totalSpawnedObjects++;
				spawnLeftObject = !spawnLeftObject;
			}
		}
	}
	
	/// <summary>
	/// Blends every palette target toward its dark colour and the camera toward white, adding 2 to
	/// pWhite per frame, so a full fade from 0 takes 127 frames.
	/// </summary>
	IEnumerator toWhiteCoroutine () {
		
		if (DEBUGMODE)
			Debug.Log("Spawn Manager: start toWhite coroutine");
		
		// The loop exits with pWhite at 254 or more; the last blend drawn is at most 252/255, so
		// the snap below finishes the fade.
		while (pWhite < 254) {

			endExtendedParticleSystem.startColor = Color.Lerp (endExtendedParticleColor, blackCustomColor, pWhite/255);
			endParticleSystem.startColor = Color.Lerp (endParticleColor, blackCustomColor, pWhite/255);
			
			tunnelParticleSystem.startColor = Color.Lerp (tunnelParticleColor, blackCustomColor, pWhite/255);
			chaosParticleSystem.startColor = Color.Lerp (chaosParticleColor, blackCustomColor, pWhite/255);
			chaosParticleSystem2.startColor = Color.Lerp (chaosParticle2Color, blackCustomColor, pWhite/255);
			lightParticleSystem.startColor = Color.Lerp (lightParticleColor, blackCustomColor, pWhite/255);

			endFlare.color = Color.Lerp (endFlareNormalColor, endFlareBlackColor, pWhite/255);
			playerFlare.color = Color.Lerp(playerFlareNormalColor, playerFlareBlackColor, pWhite/255);

			playerMat.color = Color.Lerp (playerMatNormalColor, playerMatBlackColor, pWhite/255);
			arrowsMat.color = Color.Lerp (arrowsMatNormalColor, arrowsMatBlackColor, pWhite/255);

			mainMat.color = Color.Lerp (mainMatNormalColor, mainMatBlackColor, pWhite/255);

			spawnedObjectsMat.color = Color.Lerp (spawnedObjectsNormalColor, spawnedObjectsBlackColor, pWhite/255);

			camera.backgroundColor = Color.Lerp (cameraBgColor, Color.white, pWhite/255);
			
			pWhite += 2;
			yield return null;
		}

		// Pins pWhite to 255 so a later toBlackCoroutine starts from the fully faded state.
		pWhite = 255;
		camera.backgroundColor = Color.white;
	}
	
	/// <summary>
	/// Mirror of toWhiteCoroutine, stepping pWhite down by 2 per frame until it is 2 or less, then
	/// snapping to 0 and the palette background.
	/// </summary>
	IEnumerator toBlackCoroutine() {
		if (DEBUGMODE)
			Debug.Log("Spawn Manager: start toBlack coroutine");
		
		while (pWhite > 2) {
			endExtendedParticleSystem.startColor = Color.Lerp (endExtendedParticleColor, blackCustomColor, pWhite/255);
			endParticleSystem.startColor = Color.Lerp (endParticleColor, blackCustomColor, pWhite/255);
			
			tunnelParticleSystem.startColor = Color.Lerp (tunnelParticleColor, blackCustomColor, pWhite/255);
			chaosParticleSystem.startColor = Color.Lerp (chaosParticleColor, blackCustomColor, pWhite/255);
			chaosParticleSystem2.startColor = Color.Lerp (chaosParticle2Color, blackCustomColor, pWhite/255);
			lightParticleSystem.startColor = Color.Lerp (lightParticleColor, blackCustomColor, pWhite/255);

			endFlare.color = Color.Lerp (endFlareNormalColor, endFlareBlackColor, pWhite/255);
			playerFlare.color = Color.Lerp(playerFlareNormalColor, playerFlareBlackColor, pWhite/255);
			
			playerMat.color = Color.Lerp (playerMatNormalColor, playerMatBlackColor, pWhite/255);
			arrowsMat.color = Color.Lerp (arrowsMatNormalColor, arrowsMatBlackColor, pWhite/255);

			mainMat.color = Color.Lerp (mainMatNormalColor, mainMatBlackColor, pWhite/255);

			spawnedObjectsMat.color = Color.Lerp (spawnedObjectsNormalColor, spawnedObjectsBlackColor, pWhite/255);
			
			camera.backgroundColor = Color.Lerp (cameraBgColor, Color.white, pWhite/255);
			
			pWhite -= 2;
			yield return null;
		}

		pWhite = 0;
		camera.backgroundColor = cameraBgColor;
	}
	
	/// <summary>
	/// Converts 0 to 255 channel values to Unity's 0 to 1 range; alpha stays at Color's default of
	/// 1.
	/// </summary>
	private Color convertColor(int r, int g, int b) {
		return new Color((r)/255.0f, (g)/255.0f, (b)/255.0f);
	}

	/// <summary>
	/// Same as above with alpha, e.g. 128 gives about 0.5 opacity.
	/// </summary>
	private Color convertColor(int r, int g, int b, int a) {
		return new Color((r)/255.0f, (g)/255.0f, (b)/255.0f, (a)/255.0f);
	}
}
