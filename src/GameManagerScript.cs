/*
 * Runs one play session from start to result screen. Start looks up the UI pieces, picks the game
 * type from PlayerPrefs and initializes the maze, spawn and music managers. prepareGame then sets
 * the camera pose, energy and timers, and starts either the tutorial or the countdown. While
 * isPlay is true, Update advances the timers and drives the spawn, maze and camera updates, moving
 * to the next stage when a stage's time runs out; in bullet time it does this only on alternate
 * frames. Energy is spent on powers and earned from power-ups. On death, one continue per run may
 * be bought with energy in proportion to the time played.
 */
using UnityEngine;
using System.Collections;

public class GameManagerScript : MonoBehaviour {

	/// <summary>
	/// Multiplied by playTimer, not by stage, to price a continue: 95.3 s of play costs (int)(0.5 *
	/// 95.3) = 47 energy.
	/// </summary>
	private const float LAST_CHANCE_DEFAULT_ENERGY_PERSTAGE = 0.5f;

	/// <summary>
	/// Power costs, checked before spending: explosion 7, path or shield 3, teleport or bullet time
	/// 15.
	/// </summary>
	private int ENERGY_FOR_EXPLOSION = 7;
	private int ENERGY_FOR_PATH = 3;
	private int ENERGY_FOR_AUTO = 15;

	/// <summary>
	/// Tutorial steps in the order returnFromTutorial walks through them; showPowersMenu opens the
	/// menu during the tutorial only at POWERSUSE.
	/// </summary>
	private enum TutorialPhase : int {
		MOVE,
		PUP,
		POWERSMENU,
		POWERSUSE,
		LAST
	}

	/// <summary>
	/// Set in Start when the "DEBUGMODE_GM" preference is 7. It skips the get-ready wait, leaves
	/// the death trigger off, tops up low energy and enables the p/o keys for the powers menu.
	/// </summary>
	private bool DEBUGMODE = false;
	public GameObject debugGameObject;

	/// <summary>
	/// True from powersMenuPopUp until hidePowersMenu. It blocks pausing and the debug keys, and
	/// die closes the menu first.
	/// </summary>
	private bool inPowersMenu = false;

	private Transform mainCameraTransform;
	private Transform camLocalTransform;

	/// <summary>
	/// World position of the camera parent at the start of each run; in EXTREME prepareGame
	/// replaces z with 0.
	/// </summary>
	private Vector3 mainCameraPlayPosition = new Vector3 (21, 60, -20);
	private Vector3 localCamMinimalPosition = Vector3.zero;
	private Vector3 localCamMinimalRotation = new Vector3 (90, 0, 0);

	/// <summary>
	/// Overhead pose of the child camera, used at start for HYPER and TUTORIAL.
	/// </summary>
	private Vector3 localCamHyperPosition = Vector3.zero;
	private Vector3 localCamHyperRotation = new Vector3 (90, 180, 0);

	/// <summary>
	/// Tilted pose, used at start in EXTREME and tweened to by
	/// moveLocalCameraToPerspectivePosition.
	/// </summary>
	private Vector3 localCamHyperPositionPrespective = new Vector3 (0, -2, 30);
	private Vector3 localCamHyperRotationPrespective = new Vector3 (48, 180, 0);

	private CameraMovements cameraMovements;

	private ExtremeCamera extremeCam;

	private MazeManager m;
	private SpawnManager sm;
	private GameObject deathTrigger;
	public GameObject deathTriggerPrefab;
	public GameObject hitEffect;

	private ParticleSystem hitParticles;

	public GameObject uiRoot;

	private GameObject powersMenu;

	private Camera uiCamera;

	private UILabel uiTime;
	private UILabel uiEnergy;
	private UILabel stageUpLabel;
	private UILabel countDown;
	private UISprite blackScreen;
	private GameObject pauseScreen;
	private GameObject lastChanceScreen;
	private LastChanceCountdown lCountDown;
	private UILabel lastChanceLabel;
	private ResultScreenScript resultScreen;

	/// <summary>
	/// Gates all of Update. It is false during the countdown, while paused, while a tutorial panel
	/// shows and after death.
	/// </summary>
	private bool isPlay = false;

	/// <summary>
	/// playTimer is the shown run time and the base of the continue price; nextStageTimer restarts
	/// at every stage.
	/// </summary>
	private float playTimer = 0f;
	private float nextStageTimer = 0f;

	/// <summary>
	/// Seconds each stage lasts. prepareGame sets it per mode and goToNextStage changes it.
	/// </summary>
	private float nextStageDelta;
	/// <summary>
	/// Kept as a field so the stage label's speed carries over between coroutine frames.
	/// </summary>
	private float stageUpLabelSpeed;

	private int playerLv = 0;
	private int energy = 0;
	private int stage = 1;

	private MazeManager.GameType gType;

	private float countDownTimer =0;

	public Font font;

	private EnergyIcon energyIcon;

	private bool usedLastChance = false;

	public GameObject tutorialEndPrefab;
	public GameObject tutorialMovementsPrefab;
	public GameObject tutorialPupsPrefab;
	public GameObject tutorialPowersMenuPrefab;
	public GameObject tutorialPowersUsePrefab;
	public GameObject tutorialLastPrefab;

	/// <summary>
	/// While true during the tutorial, Update returns before the spawn, maze and camera updates.
	/// returnFromTutorial sets it at POWERSUSE and explodeMaze clears it.
	/// </summary>
	private bool modoOscenoPerBloccareIlPlayer = false;

	public GameObject tutorialTips;
	private TutorialPhase currentTutorialPhase;

	private MissileManager missileManager;

	/// <summary>
	/// While bulletTime is on, isBulletTimeUpdateFrame flips every frame, so gameplay and timers
	/// run only on every other frame for bulletTimeDelta seconds.
	/// </summary>
	private bool bulletTime = false;
	private bool isBulletTimeUpdateFrame = false;
	
	private float bulletTimeTimer = 0;
	private float bulletTimeDelta = 5f;

	void Start () {
		// Debug mode is read before prepareGame, whose energy top-up depends on it.
		if (PlayerPrefs.GetInt ("DEBUGMODE_GM") == 7) {
			DEBUGMODE = true;
		}
		// UI pieces are found by child name under uiRoot. The black screen starts opaque until the
		// countdown or tutorial clears it.
		blackScreen = uiRoot.transform.FindChild ("BlackScreen").GetComponent<UISprite>();
		blackScreen.alpha = 255;
		countDown = uiRoot.transform.FindChild ("countDown").GetComponent<UILabel>();
		countDown.text = "";
		pauseScreen = uiRoot.transform.FindChild ("PauseScreen").gameObject;
		pauseScreen.SetActive (false);
		lastChanceScreen = uiRoot.transform.FindChild ("lastChanceMenu").gameObject;
		lastChanceLabel = lastChanceScreen.transform.FindChild ("continueLabel").GetComponent<UILabel> ();
		lCountDown = lastChanceScreen.transform.FindChild ("LastCountDown").GetComponent<LastChanceCountdown> ();
		lastChanceScreen.SetActive (false);
		uiCamera = uiRoot.transform.FindChild ("uiCamera").GetComponent<Camera> ();
		uiEnergy = GameObject.Find ("energy").GetComponent<UILabel> ();
		uiTime = GameObject.Find ("playTime").GetComponent<UILabel> ();
		energyIcon = GameObject.Find ("energy").GetComponent<EnergyIcon> ();
		stageUpLabel = uiRoot.transform.FindChild ("nextStage").GetComponent<UILabel> ();
		resultScreen = uiRoot.transform.FindChild ("resultScreen").GetComponent<ResultScreenScript> ();
		powersMenu = uiRoot.transform.FindChild ("powersMenu").gameObject;
		powersMenu.SetActive (false);

		// Controls start off. In this class they are turned back on only by
		// finishedLastChanceMoveCamera and the POWERSUSE tutorial step.
		InputManager.activateGameControls (false);

		uiRoot.transform.FindChild ("pauseButton").gameObject.SetActive (false);

		// Modes 0, 1 and 2 map to MINIMAL, HYPER and EXTREME; any other value leaves gType
		// unchanged.
		int mode = PlayerPrefs.GetInt ("mode");

		//modalità
		if (mode == 0)
			gType = MazeManager.GameType.MINIMAL;
		else if (mode == 1)
			gType = MazeManager.GameType.HYPER;
		else if (mode == 2)
			gType = MazeManager.GameType.EXTREME;

		// Until "Tutorial" is 7 the run is the tutorial.
		if (PlayerPrefs.GetInt ("Tutorial") != 7)
			gType = MazeManager.GameType.TUTORIAL;

		// Tints the countdown text for EXTREME.
		if (gType == MazeManager.GameType.EXTREME)
			countDown.effectColor = new Color (1.0f, 0.5f, 0.5f);

		hitParticles = hitEffect.GetComponent<ParticleSystem> ();
		hitParticles.enableEmission = false;

		resultScreen.initialize (gType);

		m = GameObject.Find ("MazeManager").GetComponent<MazeManager> ();
		sm = GameObject.Find ("SpawnManager").GetComponent<SpawnManager> ();

		mainCameraTransform = GameObject.Find("MainCamera").transform;
		camLocalTransform = mainCameraTransform.GetChild(0).transform;

		cameraMovements = camLocalTransform.GetComponent<CameraMovements> ();
		extremeCam = camLocalTransform.GetComponent<ExtremeCamera> ();

		// The death trigger hangs under the camera, 60 units below and 48.5 ahead in its local
		// space, so it follows the camera. It stays off until the countdown ends.
		deathTrigger = Instantiate (deathTriggerPrefab) as GameObject;
		deathTrigger.transform.parent = mainCameraTransform;
		deathTrigger.transform.localRotation = Quaternion.identity;
		deathTrigger.transform.localPosition = new Vector3 (0, -60, 48.5f);
		deathTrigger.SetActive (false);

		// The maze is pre-built first because the spawn manager needs its starting cell.
		GameObject mStartingCell = m.beforeInit ();
		sm.initialize (gType, mStartingCell);

		MusicManager.instance.init (gType);

		PlayerPrefs.SetInt ("ShowAds", 0);

		// EXTREME needs the missile manager and swaps the two power icons for its own powers.
		if (gType == MazeManager.GameType.EXTREME) {
			missileManager = GameObject.Find("MissileManager").GetComponent<MissileManager>();
			missileManager.init(m);

			powersMenu.transform.FindChild("1").GetComponent<UISprite>().spriteName = "power3";
			powersMenu.transform.FindChild("2").GetComponent<UISprite>().spriteName = "power4";
		}
		// Run setup lives in prepareGame so retry can repeat it without rerunning these lookups.
		prepareGame ();

		if (DEBUGMODE) {
			debugGameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Resets every per-run value. It is called from Start and from retry after sm.reset.
	/// </summary>
	private void prepareGame() {

		stageUpLabel.enabled = false;
		stageUpLabel.transform.localPosition = new Vector3 (-450, 0, 0);

		stage = 1;
		// The player level scales the maze via m.init and adds playerLv / 2 to each power-up
		// reward.
		playerLv = PlayerPrefs.GetInt ("lv");

		m.init (this, gType, playerLv);

		// Sets the camera pose and the first stage length per mode: MINIMAL 16 s, others 10 s.
		if (gType == MazeManager.GameType.MINIMAL) {
			camLocalTransform.localPosition = localCamMinimalPosition;
			camLocalTransform.localEulerAngles = localCamMinimalRotation;
			nextStageDelta = 16f;
		} else if (gType == MazeManager.GameType.EXTREME) {
			camLocalTransform.localPosition = localCamHyperPositionPrespective ;
			camLocalTransform.localEulerAngles = localCamHyperRotationPrespective ;
			nextStageDelta = 10f;
		} else {
			camLocalTransform.localPosition = localCamHyperPosition;
			camLocalTransform.localEulerAngles = localCamHyperRotation;
			nextStageDelta = 10f;
		}

		// The tutorial gets 999 energy so every power is affordable.
		if (gType == MazeManager.GameType.TUTORIAL) {
			energy = 999;
		} else {
			energy = PlayerPrefs.GetInt ("Energy");
		}
		if (DEBUGMODE && energy < 200) {
			energy += 100;
			PlayerPrefs.SetInt("Energy", energy);
		}

		// The label is refreshed here because energy was replaced wholesale above.
		updateEnergyLabel ();

		// countDownTimer must be cleared, or on a retry the countdown loop would see 3 s already
		// passed and skip.
		playTimer = 0;
		nextStageTimer = 0;
		countDownTimer = 0;

		hitParticles.enableEmission = false;

		mainCameraTransform.position = mainCameraPlayPosition;

		if (gType == MazeManager.GameType.EXTREME)
			mainCameraTransform.position = new Vector3 (21, 60, 0);

		// Put back because rotateCamToPerspective moves the trigger to z 44.5.
		deathTrigger.transform.localPosition = new Vector3 (0, -60, 48.5f);

		inPowersMenu = false;
		usedLastChance = false;

		bulletTime = false;
		bulletTimeTimer = 0;
		isBulletTimeUpdateFrame = false;

		uiRoot.transform.FindChild ("pauseButton").gameObject.SetActive (false);
		// The tutorial locks both power icons, keeps the trigger off and opens its first panel
		// after 2 s. Other modes start the countdown.
		if (gType == MazeManager.GameType.TUTORIAL) {
			powersMenu.transform.FindChild("1").GetComponent<UISprite>().spriteName = "power_lock";
			powersMenu.transform.FindChild("2").GetComponent<UISprite>().spriteName = "power_lock";
			deathTrigger.SetActive (false);
			Invoke("showMovementsTutorial", 2f);
		} else {
			StartCoroutine ("beginCountDown");
		}
	}

	/// <summary>
	/// Shows "GET READY" for 1 s (skipped in debug), then 3, 2, 1 by countDownTimer. It then clears
	/// the screen, starts spawning, sets isPlay and arms the death trigger.
	/// </summary>
	private IEnumerator beginCountDown() {
		countDown.text = "GET READY\n";
		MusicManager.instance.getReadySfx ();

		if (!DEBUGMODE) {
			yield return new WaitForSeconds (1f);
		}

		MusicManager.instance.prepareMusicForGame ();

		// At 1.4 s countDownTimer selects "2"; the loop leaves once it reaches 3.
		while (countDownTimer < 3f) {
			countDownTimer += Time.deltaTime;
			if (countDownTimer < 1f) {
				countDown.text = "3";
			} else if (countDownTimer < 2f) {
				countDown.text = "2";
			} else if (countDownTimer < 3f) {
				countDown.text = "1";
			}
			yield return null;
		}

		countDown.text = "";
		blackScreen.alpha = 0;
		energyIcon.activateNormalParticles (true);

		m.beginSpawn ();

		isPlay = true;
		uiRoot.transform.FindChild ("pauseButton").gameObject.SetActive (true);

		if (!DEBUGMODE) {
			deathTrigger.SetActive (true);
		}

		// EXTREME starts tunnels, objects and missiles at once, where HYPER waits for stage 2.
		if (gType == MazeManager.GameType.EXTREME) {
			sm.activateTunnelParticles();
			sm.beginSpawnObjects();
			sm.beginSpawnTunnels(0);
			missileManager.startLaunching();
		}
	}
	

	private void Update () {
		if (DEBUGMODE) {
			// Debug keys: p opens the powers menu and o closes it.
			if (Input.GetKeyDown("p") && !inPowersMenu) {
				showPowersMenu();
			}
			if (Input.GetKeyDown("o") && inPowersMenu) {
				hidePowersMenu();
			}
		}
		if (isPlay) {
			// Toggled before the checks below, so in bullet time they pass on alternate frames.
			if (bulletTime) {
				isBulletTimeUpdateFrame = !isBulletTimeUpdateFrame;
			}
			// The tutorial has no timer and no stages.
			if (gType != MazeManager.GameType.TUTORIAL) {
				if (!bulletTime || isBulletTimeUpdateFrame) {
					playTimer += Time.deltaTime;
					nextStageTimer += Time.deltaTime;
				}
				// The timer restarts at 0 and drops any overshoot. A 16 s MINIMAL stage passed at
				// 16.02 s starts the next one from 0.
				if (nextStageTimer >= nextStageDelta) {
					nextStageTimer = 0;
					goToNextStage ();
				
				}
				uiTime.text = formatTime (playTimer);
			} else {
				if (modoOscenoPerBloccareIlPlayer) {
					return;
				}
			}

			// Spawn, maze and camera update in this order each active frame; EXTREME adds missiles
			// and its camera.
			if (!bulletTime || isBulletTimeUpdateFrame) {
				sm.sUpdate ();
				m.mUpdate ();
				cameraMovements.cUpdate ();
				if (gType == MazeManager.GameType.EXTREME) {
					missileManager.eUpdate();
					extremeCam.ecUpdate();
				}
			}
			
			// This timer adds real deltaTime every frame, so 5 s of bullet time advances playTimer
			// by only about 2.5 s.
			if (bulletTime) {
				bulletTimeTimer += Time.deltaTime;
				if (bulletTimeTimer >= bulletTimeDelta) {
					bulletTimeTimer = 0;
					bulletTime = false;
					isBulletTimeUpdateFrame = false;
				}
			}
		}
	}

	

	/// <summary>
	/// stage is raised first, so the first call handles stage 2. A nextStageDelta set in a case
	/// applies to the stage just entered.
	/// </summary>
	private void goToNextStage() {
		stage ++;

		if (gType == MazeManager.GameType.HYPER) {
			// HYPER follows a script through stage 13. Stage 3's 7.5 s length holds for stages 3
			// to 13.
			switch (stage) {
				case 2:
				MusicManager.instance.nextLoop ();
				showStageUpLabel ();
				MusicManager.instance.nextStageSfx ();
				nextStageDelta = 15.1f;
				sm.activateTunnelParticles ();
				moveLocalCameraToPerspectivePosition ();
				sm.beginSpawnObjects ();
				sm.beginSpawnTunnels (0);
				m.increaseCameraTargetSpeed ();
				break;
				case 3:
				MusicManager.instance.nextLoop ();
				showStageUpLabel ();
				MusicManager.instance.nextStageSfx ();
				nextStageDelta = 7.5f;
				sm.activateChaosParticles ();
				m.increaseCameraTargetSpeed ();
				break;
				case 4:
				sm.beginSpawnTunnels (1);
				sm.deactivateChaosParticles ();
				sm.activateLightParticles ();
				m.increaseCameraTargetSpeed ();
				break;
				case 5:
				MusicManager.instance.nextLoop ();
				showStageUpLabel ();
				MusicManager.instance.nextStageSfx ();
				sm.activateLaserEffect (120);
				sm.activateChaosParticles ();
				sm.deactivateLightParticles ();
				m.increaseCameraTargetSpeed ();
				break;
				case 6:
				sm.deactivateLaserEffect ();
				sm.activateLightParticles ();
				sm.deactivateChaosParticles ();
				sm.beginSpawnTunnels (2);
				m.increaseCameraTargetSpeed ();
				break;
				case 7:
				sm.activateChaosParticles ();
				sm.deactivateLightParticles ();
				m.increaseCameraTargetSpeed ();
				break;
				case 8:
				sm.activateLaserEffect (150);
				m.decreaseCameraTargetSpeed ();
				break;
				case 9:
				MusicManager.instance.nextLoop ();
				showStageUpLabel ();
				MusicManager.instance.nextStageSfx ();
				sm.deactivateLaserEffect ();
				sm.beginSpawnTunnels (3);
				sm.deactivateChaosParticles ();
				cameraMovements.startMoving ();
				m.decreaseCameraTargetSpeed ();
				m.decreaseCameraTargetSpeed ();
				break;
				case 10:
				sm.deactivateLightParticles ();
				sm.activateChaosParticles ();
				sm.activateLaserEffect (170);
				break;
				case 11:
				MusicManager.instance.nextLoop ();
				showStageUpLabel ();
				MusicManager.instance.nextStageSfx ();
				sm.deactivateLightParticles ();
				sm.deactivateLaserEffect ();
				sm.toWhite ();
				m.increaseCameraTargetSpeed ();
				break;
				case 12:
				sm.activateLightParticles ();
				sm.beginSpawnTunnels (4);
				m.increaseCameraTargetSpeed ();
				break;
				case 13:
				sm.deactivateChaosParticles ();
				break;
				default:
				// From stage 14 on, stages alternate: even ones last 15.1 s on black with the
				// camera returning, odd ones 30.5 s on white with the camera moving. Extra
				// speed-ups come only at 14, 15, 17 and 19.
				if (stage % 2 == 0) {
					if (stage == 14)
						m.increaseCameraTargetSpeed ();
					MusicManager.instance.nextLoop ();
					showStageUpLabel ();
					MusicManager.instance.nextStageSfx ();
					nextStageDelta = 15.1f;
					sm.beginSpawnTunnels (4);
					cameraMovements.returnToInitialPosition ();
					sm.toBlack ();
					sm.activateLightParticles ();
				} else {
					if (stage == 15)
						m.increaseCameraTargetSpeed ();
					if (stage == 17)
						m.increaseCameraTargetSpeed ();
					if (stage == 19)
						m.increaseCameraTargetSpeed ();
					MusicManager.instance.nextLoop ();
					showStageUpLabel ();
					MusicManager.instance.nextStageSfx ();
					nextStageDelta = 30.5f;
					sm.beginSpawnTunnels (4);
					sm.toWhite ();
					cameraMovements.startMoving ();
					sm.activateChaosParticles ();
					sm.deactivateLightParticles ();
				}
				break;
			}			
		} else if (gType == MazeManager.GameType.MINIMAL) {
			MusicManager.instance.nextLoop();
			showStageUpLabel ();
			MusicManager.instance.nextStageSfx();
			if (stage<6)
				m.increaseCameraTargetSpeed();
			else if (stage == 7)
				m.increaseCameraTargetSpeed();
			else if (stage == 10)
				m.increaseCameraTargetSpeed();
			else if (stage == 13)
				m.increaseCameraTargetSpeed();
			else if (stage == 15)
				m.increaseCameraTargetSpeed();

			// Colour lerp from stage 3 and music-synced light from stage 6.
			if (stage == 3) 
				sm.activateMainMatColorLerpForMinimal();

			if (stage == 6 ) 
				sm.activateLightInTimeWithMusic();

		} else if (gType == MazeManager.GameType.EXTREME) {
			// EXTREME shows the label every stage; stages past 8 bring no other change.
			showStageUpLabel();
			MusicManager.instance.nextStageSfx();
			switch (stage) {
				case 2:
				MusicManager.instance.nextLoop ();
				// EXTREME stages last 8 s from stage 2 on.
				nextStageDelta = 8f;
				
				m.increaseCameraTargetSpeed ();
				sm.activateLightParticles ();
				sm.beginSpawnTunnels (2);
				break;
				case 3:
				m.increaseCameraTargetSpeed ();
				sm.activateChaosParticles ();
				sm.deactivateLightParticles ();
				sm.beginSpawnTunnels (3);
				break;
				case 4:
				MusicManager.instance.nextLoop ();
				sm.activateStrobo ();
				sm.deactivateChaosParticles();
				break;
				case 5:
				sm.beginSpawnTunnels(4);
				sm.activateLightParticles();

				// Three slow-downs offset the camera movement that starts here.
				extremeCam.startMoving();
				m.decreaseCameraTargetSpeed ();
				m.decreaseCameraTargetSpeed ();
				m.decreaseCameraTargetSpeed ();
				break;
				case 6:
				break;
				case 7:
				break;
				case 8:
				extremeCam.barrelRoll();
				sm.deactivateLightParticles();
				sm.activateChaosParticles();
				break;
			}
		}
	}




	/// <summary>
	/// When the "ExpTutorial" preference is 7, it is set to 2 and that scene loads. Otherwise
	/// spawns reset and the run restarts through prepareGame.
	/// </summary>
	public void retry() {
		blackScreen.alpha = 255;
		resultScreen.exitResults ();
		if (PlayerPrefs.GetInt ("ExpTutorial") == 7) {
			PlayerPrefs.SetInt("ExpTutorial", 2);
			Application.LoadLevel("ExpTutorialScene");
		} else {
			sm.reset ();
			prepareGame ();
		}
	}

	/// <summary>
	/// Pausing is ignored while the powers menu is open, because that menu owns Time.timeScale.
	/// </summary>
	public void pauseGame() {
		if (isPlay && !inPowersMenu) {
			energyIcon.returnToNormal();
			isPlay = false;
			pauseScreen.SetActive(true);
			MusicManager.instance.pauseMusic();
		}
	}

	/// <summary>
	/// Sets isPlay without checking, so it must only follow pauseGame.
	/// </summary>
	public void unPauseGame() {
		isPlay = true;
		pauseScreen.SetActive (false);
		MusicManager.instance.resumeMusic ();
		energyIcon.activateNormalParticles (true);
	}

	public void goToMainMenu() {
		StartCoroutine ("quit");
	}

	/// <summary>
	/// Fades the black screen in by 0.1 every 0.2 s, about ten steps, then loads the start scene.
	/// </summary>
	private IEnumerator quit() {
		blackScreen.alpha = 0;
		while (blackScreen.alpha < 1f) {
			blackScreen.alpha += 0.1f;
			yield return new WaitForSeconds(0.2f);
		}
		blackScreen.alpha = 1;
		Application.LoadLevel ("StartScene");
	}

	/// <summary>
	/// Checking isPlay means trigger hits during a continue or after death are ignored.
	/// </summary>
	public void playerIsHitByDeathTrigger () {
		if (isPlay) {
			die();
		}
	}

	/// <summary>
	/// Energy drops by 1 but never below 0. The floating label still shows -1 when energy was
	/// already 0.
	/// </summary>
	public void playerIsHitByEnemy(Vector3 hitPosition) {
		MusicManager.instance.pDownSfx ();
		applyHitEffect ();
		energy--;
		showPointsLabel (hitPosition, -1);
		if (energy < 0) {
			energy = 0;
		}
		updateEnergyLabel ();
	}

	private void updateEnergyLabel() {
		uiEnergy.text = energy + "";
	}

	/// <summary>
	/// Reward = 1 + playerLv / 2 (integer) + stage bonus of 0, 1, 2 or 3 at stages below 3, 3 to 6,
	/// 7 to 10, and 11 up. Level 5 at stage 8 gives 1 + 2 + 2 = 5.
	/// </summary>
	public void playerGetsPowerUp(Vector3 hitPosition) {
		MusicManager.instance.pUpSfx ();
		int gratif = 1;

		gratif += playerLv / 2;

		int stageBonus = 0;
		if (stage < 3) {
			stageBonus = 0;
		} else if (stage >= 3 && stage < 7) {
			stageBonus = 1;
		} else if (stage >= 7 && stage < 11) {
			stageBonus = 2;
		} else if (stage >= 11) {
			stageBonus = 3;
		}
		gratif += stageBonus;

		energy += gratif;
		showPointsLabel (hitPosition, gratif);
		updateEnergyLabel ();
	}

	/// <summary>
	/// Builds a floating score label at runtime; LabelScript places it from the hit position
	/// through uiCamera.
	/// </summary>
	private void showPointsLabel(Vector3 hitPos, int p) {
		GameObject g = new GameObject();
		UILabel l = g.AddComponent<UILabel>();
		g.transform.parent = uiRoot.transform;
		l.trueTypeFont = font;
		LabelScript ls = g.AddComponent<LabelScript>();
		ls.init (hitPos, l, p, uiCamera);
	}

	/// <summary>
	/// Each hit schedules its own removal 0.5 s later, so close hits can end the effect early.
	/// </summary>
	private void applyHitEffect() {
		hitParticles.enableEmission = true;
		Invoke("removeHitEffect", 0.5f);
	}

	private void removeHitEffect() {
		hitParticles.enableEmission = false;
	}

	/// <summary>
	/// Closes the powers menu first so Time.timeScale returns to 1. StopAllCoroutines halts the
	/// countdown, stage label and camera tweens on this object.
	/// </summary>
	private void die() {

		if (inPowersMenu) {
			hidePowersMenu();
		}
		StopAllCoroutines ();
		stageUpLabel.enabled = false;
		isPlay = false;
		deathTrigger.SetActive (false);
		InputManager.activateGameControls(false);
		m.showPlayerArrows (false);

		MusicManager.instance.hitByTriggerSfx();
		MusicManager.instance.applySlowEffect ();

		int stageForLastChance = 3;
		if (gType == MazeManager.GameType.EXTREME)
			stageForLastChance = 2;

		// A continue is offered once per run, after stage 3 (stage 2 in EXTREME), at the same
		// price useLastChance charges. Otherwise the result screen shows.
		if (stage > stageForLastChance && !usedLastChance) {
			int levelEnergy = (int)(LAST_CHANCE_DEFAULT_ENERGY_PERSTAGE * playTimer);
			usedLastChance = true;
			lastChanceScreen.SetActive (true);
			lCountDown.beginCountDown(this);
			lastChanceLabel.text = "CONTINUE FOR " + levelEnergy + " ENERGY?";
		} else {
			cameraMovements.stopMoving();
			extremeCam.stopMoving();
			showAd();
			energyIcon.activateNormalParticles(false);
			resultScreen.showResult(playTimer, energy);
		}
	}

	/// <summary>
	/// The price is checked against in-run energy. On success it is taken from the stored "Energy"
	/// preference, and the result is written back and shown.
	/// </summary>
	public void useLastChance() {
		int levelEnergy = (int)(LAST_CHANCE_DEFAULT_ENERGY_PERSTAGE * playTimer);

		if (energy < levelEnergy) {
			energyIcon.showRedParticlesForASecond();
		} else {
			energy = PlayerPrefs.GetInt("Energy");
			energy -= levelEnergy;
			PlayerPrefs.SetInt("Energy", energy);
			updateEnergyLabel();
			MusicManager.instance.removeSlowEffect();

			lastChanceScreen.SetActive(false);
			// MazeManager moves the camera back; play resumes in finishedLastChanceMoveCamera.
			m.StartCoroutine("lastChanceMoveCam");

		}
	}

	/// <summary>
	/// Undoes what die turned off: trigger, controls, arrows and isPlay.
	/// </summary>
	public void finishedLastChanceMoveCamera() {
		deathTrigger.SetActive (true);
		InputManager.activateGameControls(true);
		m.showPlayerArrows (true);
		isPlay = true;
	}

	/// <summary>
	/// Ends the run as die does when no continue is offered.
	/// </summary>
	public void refuseLastChance () {
		lastChanceScreen.SetActive(false);
		cameraMovements.stopMoving();
		extremeCam.stopMoving();
		showAd();
		resultScreen.showResult(playTimer, energy);
		energyIcon.activateNormalParticles(false);
	}

	/// <summary>
	/// In EXTREME this buys bullet time, without checking isPlay. Other modes teleport the player,
	/// only while playing and never in the tutorial.
	/// </summary>
	public void autoMode() {

		if (gType == MazeManager.GameType.EXTREME) {
			if (energy < ENERGY_FOR_AUTO) {
				energyIcon.showRedParticlesForASecond();
			} else {
				energy -= ENERGY_FOR_AUTO;
				updateEnergyLabel ();
				bulletTime = true;
			}
			return;
		}

		if (isPlay && gType != MazeManager.GameType.TUTORIAL) {
			if (energy < ENERGY_FOR_AUTO) {
				energyIcon.showRedParticlesForASecond();
			} else {
				energy -= ENERGY_FOR_AUTO;
				m.teleport();
				updateEnergyLabel ();
			}
		}
	}

	/// <summary>
	/// EXTREME spends the path cost on a shield; other modes reveal the path while playing outside
	/// the tutorial.
	/// </summary>
	public void showRightPath() {

		if (gType == MazeManager.GameType.EXTREME) {
			if (energy < ENERGY_FOR_PATH) {
				energyIcon.showRedParticlesForASecond();
			} else {
				energy -= ENERGY_FOR_PATH;
				updateEnergyLabel ();
				m.activateShield();
			}
			return;
		}

		if (isPlay && gType != MazeManager.GameType.TUTORIAL) {
			if (energy < ENERGY_FOR_PATH) {
				energyIcon.showRedParticlesForASecond();
			} else {
				energy -= ENERGY_FOR_PATH;
				updateEnergyLabel();
				m.showPath();
			}
		}
	}

	/// <summary>
	/// Allowed in the tutorial, where any use unblocks Update and schedules the last panel 3 s
	/// later, whatever the energy.
	/// </summary>
	public void explodeMaze() {
		if (isPlay) {
			
			if (gType == MazeManager.GameType.TUTORIAL) {
				modoOscenoPerBloccareIlPlayer = false;
				Invoke("showLastTutorial", 3);
			}
			
			if (energy < ENERGY_FOR_EXPLOSION) {
				energyIcon.showRedParticlesForASecond();
			} else {
				energy -= ENERGY_FOR_EXPLOSION;
				m.explodeMaze();
				updateEnergyLabel();
			}
		}
	}

	/// <summary>
	/// Outside the tutorial it always opens; inside, only at the POWERSUSE step.
	/// </summary>
	public void showPowersMenu() {
		if (gType != MazeManager.GameType.TUTORIAL) {
			StartCoroutine("powersMenuPopUp");
		} else {
			if (currentTutorialPhase == TutorialPhase.POWERSUSE) {
				StartCoroutine("powersMenuPopUp");
			}
		}
	}

	/// <summary>
	/// Each frame lowers Time.timeScale by 0.1 and grows the menu by 0.1 until full size, so the
	/// game slows as the menu opens. hidePowersMenu resets timeScale to 1.
	/// </summary>
	private IEnumerator powersMenuPopUp() {
		inPowersMenu = true;	
		powersMenu.SetActive (true);

		float scale = 0.1f;
		while (scale < 1) {
			Time.timeScale -= 0.1f;
			MusicManager.instance.powerMenuSlowMo(0.05f);
			scale += 0.1f;
			powersMenu.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}
		scale = 1;
		powersMenu.transform.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>
	/// Stops a half-finished pop-up, forces full scale and restores normal time and music.
	/// </summary>
	public void hidePowersMenu() {
		StopCoroutine ("powersMenuPopUp");
		powersMenu.transform.localScale = new Vector3(1f, 1f, 1f);
		powersMenu.SetActive (false);
		Time.timeScale = 1;
		MusicManager.instance.removePowerMenuSlowMo ();

		inPowersMenu = false;
	}

	public void showStageUpLabel () {
		StartCoroutine ("showStageUpLabelCoroutine");
	}

	/// <summary>
	/// The label slides from x -450. Left of -2 its speed is |x| / 60, slowing toward the centre
	/// (7.5 at -450); after that it speeds up by 0.15 a frame until x reaches 450.
	/// </summary>
	private IEnumerator showStageUpLabelCoroutine() {
		stageUpLabel.enabled = true;
		stageUpLabel.transform.localPosition = new Vector3 (-450, 0, 0);
		while (stageUpLabel.transform.localPosition.x < 450) {
			if (stageUpLabel.transform.localPosition.x < -2) {
				stageUpLabelSpeed = Mathf.Abs(stageUpLabel.transform.localPosition.x/60);
			} else {
				stageUpLabelSpeed += 0.15f;
			}
			stageUpLabel.transform.Translate (Vector3.right * Time.deltaTime * stageUpLabelSpeed);
			yield return null;
		}
		stageUpLabel.enabled = false;
		stageUpLabel.transform.localPosition = new Vector3 (-450, 0, 0);
	}

	private void moveLocalCameraToPerspectivePosition() {
		StartCoroutine ("moveCamToPerspective");
		StartCoroutine ("rotateCamToPerspective");
	}

	/// <summary>
	/// Moves at 2 units per second until the exact target is reached.
	/// </summary>
	private IEnumerator moveCamToPerspective() {
		while (camLocalTransform.localPosition != localCamHyperPositionPrespective) {
			camLocalTransform.localPosition = Vector3.MoveTowards(camLocalTransform.localPosition, localCamHyperPositionPrespective, Time.deltaTime * 2f);
			yield return null;
		}
		camLocalTransform.localPosition = localCamHyperPositionPrespective;
	}

	/// <summary>
	/// Tilts 5 degrees per second from 90 down to 48, about 8.4 s, then snaps the pose and moves
	/// the death trigger to z 44.5 to match.
	/// </summary>
	private IEnumerator rotateCamToPerspective() {
		while (camLocalTransform.localEulerAngles.x > localCamHyperRotationPrespective.x) {
			camLocalTransform.Rotate(Vector3.left * Time.deltaTime * 5f);
			yield return null;
		}
		camLocalTransform.localEulerAngles = localCamHyperRotationPrespective;
		deathTrigger.transform.localPosition = new Vector3(0, -60, 44.5f);
	}

	/// <summary>
	/// The cast binds before %, so 75.456 s gives seconds 75 % 60 = 15, minutes 1, hundredths 45:
	/// "01:15:45".
	/// </summary>
	public static string formatTime(float time) {
		int seconds = (int)time%60;
		int minutes = (int)(time/60);
		int hundredths = (int)((time- (int)time)*100);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", minutes, seconds, hundredths);
	}

	public int getEnergy() {
		return energy;
	}

	/// <summary>
	/// Updates the label as well, so outside callers keep the display in step.
	/// </summary>
	public void setEnergy(int e) {
		energy = e;
		updateEnergyLabel ();
	}

	public int getStage() {
		return stage;
	}

	public float getPlayTime() {
		return playTimer;
	}

	public MazeManager.GameType getCurrentGameType() {
		return gType;
	}

	private void showAd() {
	}

	/////////////////TUTORIAL/////////////
	
	private void showMovementsTutorial() {
		// Places the tutorial goal at the maze's end cell and holds play while the movement panel
		// shows.
		currentTutorialPhase = TutorialPhase.MOVE;
		Instantiate (tutorialEndPrefab, m.getTutorialEndCellPosition(), Quaternion.identity );
		isPlay = false;
		energyIcon.activateNormalParticles (false);
		GameObject g = Instantiate (tutorialMovementsPrefab) as GameObject;
		g.GetComponent<TutorialTouchScript>().init(this);
		g.transform.parent = uiRoot.transform;
		g.transform.localScale = new Vector3(1, 1, 1);
	}
	
	/// <summary>
	/// Turns controls off while the power-up panel shows.
	/// </summary>
	public void showPupTutorial() {
		currentTutorialPhase = TutorialPhase.PUP;
		InputManager.activateGameControls (false);
		energyIcon.activateNormalParticles (false);
		GameObject g = Instantiate (tutorialPupsPrefab) as GameObject;
		g.GetComponent<TutorialTouchScript>().init(this);
		g.transform.parent = uiRoot.transform;
		g.transform.localScale = new Vector3(1, 1, 1);
	}
	
	public void showPowersMenuTutorial() {
		currentTutorialPhase = TutorialPhase.POWERSMENU;
		energyIcon.activateNormalParticles (false);
		GameObject g = Instantiate (tutorialPowersMenuPrefab) as GameObject;
		g.GetComponent<TutorialTouchScript>().init(this);
		g.transform.parent = uiRoot.transform;
		g.transform.localScale = new Vector3(1, 1, 1);
	}
	
	public void showPowersUseTutorial() {
		currentTutorialPhase = TutorialPhase.POWERSUSE;
		isPlay = false;
		energyIcon.activateNormalParticles (false);
		GameObject g = Instantiate (tutorialPowersUsePrefab) as GameObject;
		g.GetComponent<TutorialTouchScript>().init(this);
		g.transform.parent = uiRoot.transform;
		g.transform.localScale = new Vector3(1, 1, 1);
	}

	public void showLastTutorial() {
		currentTutorialPhase = TutorialPhase.LAST;
		tutorialTips.SetActive (false);
		isPlay = false;
		energyIcon.activateNormalParticles (false);
		GameObject g = Instantiate (tutorialLastPrefab) as GameObject;
		g.GetComponent<TutorialTouchScript>().init(this);
		g.transform.parent = uiRoot.transform;
		g.transform.localScale = new Vector3(1, 1, 1);
	}
	
	/// <summary>
	/// Moves the tutorial forward from currentTutorialPhase. MOVE starts play toward the goal, PUP
	/// and POWERSMENU open the next panel, and POWERSUSE restores control with cycling tips. LAST
	/// saves "Tutorial" as 7 and reloads GameScene, so the next Start uses the saved mode.
	/// </summary>
	public void returnFromTutorial() {
		energyIcon.activateNormalParticles (true);
		if (currentTutorialPhase == TutorialPhase.MOVE) {
			m.beginSpawn();
			tutorialTips.SetActive (true);
			tutorialTips.GetComponentInChildren<UILabel>().text = "REACH THE YELLOW OBJECT";
			blackScreen.alpha = 0;
			isPlay = true;
		} else if (currentTutorialPhase == TutorialPhase.PUP) {
			showPowersMenuTutorial();
		} else if (currentTutorialPhase == TutorialPhase.POWERSMENU) {
			showPowersUseTutorial();
		} else if (currentTutorialPhase == TutorialPhase.POWERSUSE) {
			tutorialTips.SetActive (true);
			InputManager.activateGameControls (true);
			scritta1_tutorialTip_powers ();
			modoOscenoPerBloccareIlPlayer = true;
			isPlay = true;
		} else if (currentTutorialPhase == TutorialPhase.LAST) {
			energyIcon.activateNormalParticles (false);
			blackScreen.alpha = 1;
			PlayerPrefs.SetInt("Tutorial", 7);
			MusicManager.instance.pauseMusic();
			Application.LoadLevel("GameScene");
		}
	}

	/// <summary>
	/// Three tips cycle every 4, 5 and 6 s. The chain stops once tutorialTips is hidden, which
	/// showLastTutorial does.
	/// </summary>
	private void scritta1_tutorialTip_powers() {
		if (tutorialTips.activeSelf) {
			tutorialTips.GetComponentInChildren<UILabel> ().text = "USE THE RED POWER";
			Invoke ("scritta2_tutorialTip_powers", 4f);
		}
	}


	private void scritta2_tutorialTip_powers() {
		if (tutorialTips.activeSelf) {
			tutorialTips.GetComponentInChildren<UILabel> ().text = "TOUCH AND HOLD THE SCREEN TO SHOW POWERS MENU";
			Invoke ("scritta3_tutorialTip_powers", 5f);
		}
	}

	private void scritta3_tutorialTip_powers() {
		if (tutorialTips.activeSelf) {
			tutorialTips.GetComponentInChildren<UILabel> ().text = "WHILE HOLDING DRAG YOUR FINGER ON THE POWER ICON AND RELEASE IT";
			Invoke ("scritta1_tutorialTip_powers", 6f);
		}
	}

	/// <summary>
	/// Touching the goal counts only during the movement step.
	/// </summary>
	public void playerTouchedTutorialEnd() {
		if (currentTutorialPhase == TutorialPhase.MOVE) {
			tutorialTips.SetActive(false);
			MusicManager.instance.pUpSfx ();
			showPupTutorial();
		}
	}

	public void startMovingCamera() {
		cameraMovements.startMoving();
	}

	public void stopMovingCamera() {
		cameraMovements.returnToInitialPosition();
	}

	public void moveCamToP() {
		moveLocalCameraToPerspectivePosition ();
	}


	/// <summary>
	/// Puts the camera back in the overhead HYPER pose.
	/// </summary>
	public void reset() {
		mainCameraTransform.position = mainCameraPlayPosition;
		camLocalTransform.localPosition = localCamHyperPosition;
		camLocalTransform.localEulerAngles = localCamHyperRotation;
	}

	/// <summary>
	/// Forces a stage change without waiting for nextStageTimer, which keeps running.
	/// </summary>
	public void next() {
		goToNextStage ();
	}
}
