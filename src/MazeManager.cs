using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the ring of mazes, the player's cell position, camera push and power-up states;
/// GameManagerScript drives it by calling beforeInit, then init, then mUpdate each frame.
/// </summary>
public class MazeManager : MonoBehaviour {
	//debug
	public bool DEBUGMODE;

	//prefab da istanziare: labirinto
	public GameObject mazePrefab;
	//prefab player
	public GameObject playerPrefab;
	//prefab effetti
	public GameObject vanishEffectPrefab;		//cella che scompare
	public GameObject respawnEffectPrefab;		//cella che si crea
	public GameObject explodeEffectPrefab;		//esplosione player
	
	//array maximo di labirinti
	//numero attualmente generato
	private MyMaze[] mazes;
	/// <summary>
	/// Counts every maze ever generated; the ring slot is this value modulo MAXMAZES and the world
	/// Z offset grows with it.
	/// </summary>
	private int generatedMazeNumber;
	/// <summary>
	/// Per ring slot, the X column where the path enters and leaves; a maze's start column equals
	/// the previous maze's end column so the path stays continuous.
	/// </summary>
	private int[] mazeStartCellX;
	private int[] mazeEndCellX;
	
	private GameManagerScript gm;

	//player
	private Transform playerTransform;
	private int playerPositionXinMaze;
	private int playerPositionZinMaze;
	/// <summary>
	/// Unbounded maze counter, always read modulo MAXMAZES, so with 10 slots maze 12 lives in slot
	/// 2.
	/// </summary>
	private int playerCurrentMaze;
	//player moving
	private bool isMoving;
	private Vector3 direction;				//destinazione del player verso cui si sta dirigendo
	private aCell destination;				//cella di destinazione
	private MeshRenderer playerMeshRenderer;
	//trigger del player
	private PlayerTriggerScript playerTrigger;
	//camera
	private Transform cameraTransform;
	//speed della telecamera e del player
	private float cameraCurrentSpeed; 		//speed attuale in movimento
	private float cameraTargetSpeed; 		//speed attuale target
	private const float PLAYERFIXY = 0.0f;
	//player forms
	private GameObject playerForm;
	public GameObject lv1Prefab;
	public GameObject lv2Prefab;
	public GameObject lv3Prefab;
	public GameObject lv4Prefab;
	public GameObject lv5Prefab;
	public GameObject lv6Prefab;
	//linea verde
	private RightLineScript rLine;
	//player arrows
	private GameObject playerUpArrow;
	private GameObject playerDownArrow;
	private GameObject playerLeftArrow;
	private GameObject playerRightArrow;
	//powerup motore
	private bool autoMode;
	private List<aCell> autoModeCellList;
	private Vector3 autoModeCurrentDestination;
	private GameObject autoModeEffects;
	//player flare
	private LensFlare playerFlare;
	//player shield
	private bool playerHasShield;
	private float shieldTimer;
	public GameObject shieldPrefab;
	public GameObject shieldDestroyPrefab;
	private GameObject shieldEffect;
	//letter
	public GameObject letterPrefab;
	private GameObject letterObject;
	private bool needToPlaceALetter;

	//CONSTS ___________________________________
	//dimensioni default labirinto
	private int mazeSizeX = 8;
	private int mazeSizeZ = 6;
	private const int MAZECELLDEFAULTSIZE = 6;
	private int MAXMAZES = 10;
	//speed del player in movimento
	private float playerSpeed = 100.0f;
	//speed della telecamera all'inizio del gioco
	private const float CAMERASTARTSPEEDMINIMAL = 9.0f;
	private const float CAMERASTARTSPEEDHYPER = 7.0f;
	private const float CAMERASTARTSPEEDEXTREME = 12.0f;
	//speed aumenta ogni volta di
	private const float CAMERASPEEDRAISE = 1f;
	//________________________________________

	//tipo di gioco
	public enum GameType { MINIMAL, HYPER, TUTORIAL, EXTREME };
	private GameType gType;

	private const float SHIELD_DELTA = 6f;

	/// <summary>
	/// Must run before init: init and the arrow code read the player, trigger, flare and arrow
	/// references set here.
	/// </summary>
	public GameObject beforeInit() {
		//player
		GameObject p = Instantiate(playerPrefab) as GameObject;
		playerTransform = p.transform;
		playerTrigger = p.GetComponent<PlayerTriggerScript>();
		playerFlare = p.GetComponentInChildren<LensFlare>();

		autoModeEffects = playerTransform.FindChild("auto").gameObject;

		//player arrows
		playerUpArrow = playerTransform.Find("directions/up").gameObject;
		playerDownArrow = playerTransform.Find("directions/down").gameObject;
		playerLeftArrow = playerTransform.Find("directions/left").gameObject;
		playerRightArrow = playerTransform.Find("directions/right").gameObject;

		rLine = GameObject.Find("RightLineObject").GetComponent<RightLineScript>();

		mazes = new MyMaze[MAXMAZES];
		mazeStartCellX = new int[MAXMAZES];
		mazeEndCellX = new int[MAXMAZES];

		//camera
		cameraTransform = GameObject.Find("MainCamera").transform;

		// Effect prefabs are spawned once far from the play area, Z 200 to 400, before any real
		// use.
		Instantiate(vanishEffectPrefab,new Vector3(0,0,200),Quaternion.identity);
		Instantiate(respawnEffectPrefab,new Vector3(0,0,300),Quaternion.identity);
		Instantiate(explodeEffectPrefab,new Vector3(0,0,400),Quaternion.identity);

		shieldEffect = Instantiate(shieldPrefab) as GameObject;
		shieldEffect.transform.parent = playerTransform;
		shieldEffect.transform.localPosition = Vector3.zero;
		shieldEffect.transform.localScale = Vector3.one;
		shieldEffect.SetActive(false);
		return p;
	}
	
	/// <summary>
	/// Resets a run; the player object from beforeInit is reused, only its level form is swapped.
	/// </summary>
	public void init (GameManagerScript gManager, GameType g, int playerLevel) {
		gType = g;
		gm = gManager;
		playerTrigger.init(gManager);

		showPlayerArrows(false);

		if(playerForm != null)
			Destroy(playerForm);
		// Levels outside 2 to 6 fall back to the level 1 form.
		GameObject form = lv1Prefab;
		//scelgo in base al livello quale player visualizzare
		switch(playerLevel) {
		case 2: form = lv2Prefab; break;
		case 3: form = lv3Prefab; break;
		case 4: form = lv4Prefab; break;
		case 5: form = lv5Prefab; break;
		case 6: form = lv6Prefab; break;
		}
		//generazione del player in base al livello
		playerForm = Instantiate(form) as GameObject;
		playerForm.transform.parent = playerTransform;
		playerForm.transform.localPosition = Vector3.zero;
		playerForm.transform.localScale = form.transform.localScale;
		playerMeshRenderer = playerForm.GetComponent<MeshRenderer>();
		playerMeshRenderer.enabled = false;
		playerFlare.enabled = false;

		//in base al tipo di gioco scelgo velocita iniziale
		if(gType == GameType.MINIMAL) {
			cameraCurrentSpeed = CAMERASTARTSPEEDMINIMAL;
		} 
		else if(gType == GameType.EXTREME) {
			cameraCurrentSpeed = CAMERASTARTSPEEDEXTREME;
		}
		else {
			cameraCurrentSpeed = CAMERASTARTSPEEDHYPER;
		}
		cameraTargetSpeed = cameraCurrentSpeed;
	
		//setto flags e posizione di partenza
		generatedMazeNumber = 0;
		isMoving = false;
		needToPlaceALetter = false;
		playerPositionXinMaze = mazeSizeX/2;
		playerPositionZinMaze = 0;
		playerCurrentMaze = 0;
		direction = Vector3.zero;
		//genero la maze list della dimensione definita
		for(int i=0; i<MAXMAZES; i++) {
			generateMaze();
		}
		//metto il player sulla cella d'inizio
		playerTransform.position = new Vector3(mazeSizeX/2*MAZECELLDEFAULTSIZE,0,0);

		autoModeEffects.SetActive(false);

		// In EXTREME the shield object stays active but hidden, so the shield timer in mUpdate,
		// which needs activeSelf, can work once a shield is granted.
		if(gType == GameType.EXTREME) {
			playerHasShield = false;
			shieldTimer = 0.0f;
			shieldEffect.SetActive(true);
			shieldEffect.renderer.enabled = false;
		}

		int n = PlayerPrefs.GetInt("Letters");
		// A stored count of 7 means every letter is collected; otherwise the count picks the next
		// letter mesh.
		if(n == 7) {
			needToPlaceALetter = false;
		}
		else {
			needToPlaceALetter = true;
			if(letterObject == null) {
				letterObject = Instantiate(letterPrefab, new Vector3(999f,999f,999f), Quaternion.identity) as GameObject;
			}
			Mesh m = new Mesh();
			switch(n) {
			case 0: m = Resources.Load("letters/e",typeof(Mesh)) as Mesh; break;
			case 1: m = Resources.Load("letters/x",typeof(Mesh)) as Mesh; break;
			case 2: m = Resources.Load("letters/t",typeof(Mesh)) as Mesh; break;
			case 3: m = Resources.Load("letters/r",typeof(Mesh)) as Mesh; break;
			case 4: m = Resources.Load("letters/e",typeof(Mesh)) as Mesh; break;
			case 5: m = Resources.Load("letters/m",typeof(Mesh)) as Mesh; break;
			case 6: m = Resources.Load("letters/e",typeof(Mesh)) as Mesh; break;
			}
			letterObject.transform.GetComponentInChildren<MeshFilter>().mesh = m;
		}

		if(DEBUGMODE) Debug.Log("INIT MAZE MANAGER COMPLETED");
	}

	/// <summary>
	/// Disables trigger and input first so no second hit or move arrives during the 0.3 s delay
	/// before doExplode.
	/// </summary>
	public void explodeMaze() {
		playerTrigger.setIfEnabled(false);
		InputManager.activateGameControls(false);
		Instantiate(explodeEffectPrefab, playerTransform.position, Quaternion.identity);
		MusicManager.instance.beforeExplosionSfx();
		playerMeshRenderer.enabled = false;
		if(playerHasShield)
			shieldEffect.SetActive(false);
		playerFlare.enabled = false;
		isMoving = false;
		direction = Vector3.zero;
		Invoke("doExplode", 0.3f);
		showPlayerArrows(false);
	}

	//chiamato dopo tot frame per raggiungere il giusto momento degli effetti
	private void doExplode() {
		if(DEBUGMODE)
			Debug.Log("EXPLODE: current maze -> "+getPlayerCurrentMaze());
		
		MusicManager.instance.explodeSfx();

		// Explodes the current maze, then moves the player into the next one, which may generate a
		// new maze.
		getPlayerCurrentMaze().explode(playerTransform.position);
		playerEnterNextMaze();
		aCell cell = getPlayerCurrentMaze().getStartCell();
		// Closes wall 0 of the new maze's start cell, the door back into the exploded maze.
		cell.walls[0] = false;
		cell = getPlayerCurrentMaze().getSpawnCellAfterExplode(playerPositionZinMaze);
		playerPositionXinMaze = cell.X;
		playerPositionZinMaze = cell.Y;
		playerTransform.position = cell.realWorldPosition;

		if(DEBUGMODE)
			Debug.Log("EXPLODE: entro prossimo maze -> "+getPlayerCurrentMaze()+
			          ", alla cella in posizione "+cell.realWorldPosition);

		direction = Vector3.zero;
		Invoke("beginSpawn", 1f);
	}

	/// <summary>
	/// Chain: explodeMaze, then 0.3 s to doExplode, then 1 s to beginSpawn, then 0.4 s to
	/// completeSpawn, which restores controls.
	/// </summary>
	public void beginSpawn() {
		MusicManager.instance.respawnSfx();
		Instantiate(respawnEffectPrefab, playerTransform.position, Quaternion.identity);
		Invoke("completeSpawn",0.4f);
	}

	private void completeSpawn() {
		playerMeshRenderer.enabled = true;
		if(playerHasShield) shieldEffect.SetActive(true);
		playerTrigger.setIfEnabled(true);
		playerFlare.enabled = true;
		showPlayerArrows(true);
		InputManager.activateGameControls(true);

		if(DEBUGMODE)
			Debug.Log("RESPAWN after EXPLODE");
	}

	//ritorna lista di celle del percorso
	private List<aCell> getRightWayStackFromPlayerPosition() {
		// The path spans the rest of the current maze plus the whole next two mazes, so it stops
		// at most two mazes ahead.
		List<aCell> currentMaze = getPlayerCurrentMaze().getRightWayCellStackFromPosition(playerPositionXinMaze,playerPositionZinMaze);
		List<aCell> nextMaze = getPlayerNextMaze().getRightWayCellStackFromStartToEnd();
		List<aCell> nextNextMaze = getPlayerNextNextMaze().getRightWayCellStackFromStartToEnd();
		List<aCell> rightWay = new List<aCell>();
		foreach(aCell c in currentMaze) {
			rightWay.Add(c);
		}
		foreach(aCell c in nextMaze) {
			rightWay.Add(c);
		}
		foreach(aCell c in nextNextMaze) {
			rightWay.Add(c);
		}
		return rightWay;
	}

	//ritorna il target del missile
	public Vector3 getMissileTarget() {
		// retPos stays zero until a right-way cell is found, so the loop depends on the chosen row
		// holding one, and on that cell not sitting at the world origin.
		Vector3 retPos = Vector3.zero;
		float r = Random.Range(0f,1f);
		MyMaze maze;
		// Chance split: 30% current maze, 40% next, 30% the one after.
		if(r < 0.3f) {
			maze = getPlayerCurrentMaze();
		} else if(r >= 0.3f && r < 0.7f) {
			maze = getPlayerNextMaze();
		} else {
			maze = getPlayerNextNextMaze();
		}
		// Row is 2 to mazeSizeZ-1; Random.Range with ints excludes the upper bound.
		int row = Random.Range(2,mazeSizeZ);
		int col = 0;
		do {
			if(maze.cellArray[col,row].isRightWay) {
				retPos = maze.cellArray[col,row].realWorldPosition;
			}
			else {
				col++;
			}
		} while(retPos == Vector3.zero);
		return retPos;
	}

	//visualizza il percorso corretto
	public void showPath() {
		MusicManager.instance.rightPathSfx();
		rLine.init(getRightWayStackFromPlayerPosition());
	}

	public void increaseCameraTargetSpeed() {
		cameraTargetSpeed++;
	}

	public void decreaseCameraTargetSpeed() {
		cameraTargetSpeed--;
	}

	//---------------------------------------------------- PRIVATE
	//ritorna il labirinto corrente in cui si trova il player
	private MyMaze getPlayerCurrentMaze() {
		// Modulo maps the unbounded counter onto the ring; mazes more than 9 behind have been
		// overwritten.
		return mazes[playerCurrentMaze%MAXMAZES];
	}
	//ritorna labirinto successivo
	private MyMaze getPlayerNextMaze() {
		return mazes[(playerCurrentMaze+1)%MAXMAZES];
	}
	//ritorna labirinto dopo il successivo
	private MyMaze getPlayerNextNextMaze() {
		return mazes[(playerCurrentMaze+2)%MAXMAZES];
	}
	//ritorna posizione fine del maze di tutorial
	public Vector3 getTutorialEndCellPosition() {
		return getPlayerNextMaze().getStartCell().realWorldPosition;
	}
	//ritorna la cella corrente del player
	private aCell getCurrentCell() {
		return getPlayerCurrentMaze().cellArray[playerPositionXinMaze,playerPositionZinMaze];
	}
	//ritorna numero di muri della cella corrente
	private int getCurrentCellWallsNumber() {
		// walls[i] true means an open side, so this counts closed sides: an open corridor cell
		// gives 2.
		int wall = 4;
		aCell current = getCurrentCell();
		for(int i=0; i<4; i++) {
			if(current.walls[i]) wall--;
		}
		return wall;
	}
	//verifica se possibile muoversi in base a direzione scelta
	private bool canMoveTowardsDirection(Vector3 direction) {
		if(direction == Vector3.left && getCurrentCell().walls[3]) return true;
		if(direction == Vector3.right && getCurrentCell().walls[1]) return true;
		if(direction == Vector3.forward && getCurrentCell().walls[0]) return true;
		if(direction == Vector3.back && getCurrentCell().walls[2]) return true;
		return false;
	}
	//ritorna prossima cella
	private aCell getNextCellInDirection(Vector3 direction) {
		//se la cella in cui entra è l'ultima sulla trasversale passo al maze successivo
		if(playerPositionZinMaze-(int)direction.z >= mazeSizeZ) {
			playerEnterNextMaze();
			return getPlayerCurrentMaze().getStartCell();
		}
		//se la cella in cui entra è la prima sulla trasversale passo al maze precedente
		else if(playerPositionZinMaze-(int)direction.z < 0) {
			playerCurrentMaze--;
			return getPlayerCurrentMaze().getEndCell();
		}
		//altrimenti ritorno cella trovata
		return getPlayerCurrentMaze().cellArray[playerPositionXinMaze+(int)direction.x, playerPositionZinMaze-(int)direction.z];
	}
	//operazioni di controllo quando player entra in nuovo maze
	private void playerEnterNextMaze() {
		playerCurrentMaze++;
		if(DEBUGMODE)
			Debug.Log("CAMBIO MAZE - Giocatore entra in maze numero "+playerCurrentMaze+". Cella iniziale: "+getPlayerCurrentMaze().getStartCell().realWorldPosition);
		// Mazes 0 to 2 keep pre-generated slots; from the fourth on, the first entry into each maze
		// refills the oldest slot so two mazes always exist ahead.
		if(playerCurrentMaze > 2 && generatedMazeNumber < playerCurrentMaze + MAXMAZES - 2) {
			//genero maze successivo
			generateMaze();
		}
	}
	//ritorna direzione in cella non di passaggio
	private Vector3 getDirectionInTurningCell(Vector3 arrivalDirection) {
		// Picks the first open side other than the one the player came through; zero if none.
		if(canMoveTowardsDirection(Vector3.left) && arrivalDirection != Vector3.right) return Vector3.left;
		if(canMoveTowardsDirection(Vector3.right) && arrivalDirection != Vector3.left) return Vector3.right;
		if(canMoveTowardsDirection(Vector3.forward) && arrivalDirection != Vector3.back) return Vector3.forward;
		if(canMoveTowardsDirection(Vector3.back) && arrivalDirection != Vector3.forward) return Vector3.back;
		return Vector3.zero;
	}
	//mostra o nascondi player arrows
	public void showPlayerArrows(bool show) {
		if(show) {
			if(getCurrentCell().walls[3]) { playerLeftArrow.SetActive(true); }
			if(getCurrentCell().walls[1]) { playerRightArrow.SetActive(true); }
			if(getCurrentCell().walls[0]) { playerUpArrow.SetActive(true); }
			if(getCurrentCell().walls[2]) { playerDownArrow.SetActive(true); }
		} else {
			playerLeftArrow.SetActive(false);
			playerUpArrow.SetActive(false);
			playerDownArrow.SetActive(false);
			playerRightArrow.SetActive(false);
		}
	}

	//genera maze d'indice specifico
	private void generateMaze() {
		// Reuses the slot of the maze generated MAXMAZES steps ago.
		int index = generatedMazeNumber % MAXMAZES;
		//trovo indice precedente
		int prev = index-1;
		if(prev < 0) prev = MAXMAZES-1;
		//trovo indice successivo
		int next = index+1;
		if(next >= MAXMAZES) next = 0;

		if(DEBUGMODE)
			Debug.Log("genero maze numero "+generatedMazeNumber+" | indice in array "+index+" _precedente: "+prev+" _successivo: "+next);

		if(generatedMazeNumber == 0) {
			mazeStartCellX[generatedMazeNumber] = mazeSizeX/2;
		}
		else {
			mazeStartCellX[index] = mazeEndCellX[prev];
		}
		// End column is 1 to mazeSizeX-2, never an edge column.
		mazeEndCellX[index] = Random.Range(1,mazeSizeX-1);
		GameObject go;
		if(mazes[index] == null) {
			go = Instantiate(mazePrefab) as GameObject;
			go.name = "MAZE "+index;
			mazes[index] = go.GetComponent<MyMaze>();
			mazes[index].init(mazeSizeX,mazeSizeZ);
		}
		else {
			go = mazes[index].gameObject;
		}
		mazes[index].Generate(mazeSizeX,mazeSizeZ,mazeStartCellX[index],mazeEndCellX[index],generatedMazeNumber,this);
		// Each maze sits one maze length further down negative Z: 6 rows of size 6 gives -36 per
		// maze.
		go.transform.position = new Vector3(0,0,-mazeSizeZ*MAZECELLDEFAULTSIZE*generatedMazeNumber);
		//incremento valore maze generati
		generatedMazeNumber++;
	}

	//settare la direzione del player, tipo quando swiippi
	public void setDirection(Vector3 d) {
		if(!isMoving) {
			direction = d;
			// Every mode except MINIMAL inverts the input direction.
			if(gType != GameType.MINIMAL) {
				direction *= -1;
			}
		}
	}

	//teleport
	//motore automatico
	public void teleport() {
		playerTrigger.setIfEnabled(false);
		showPlayerArrows(false);
		InputManager.activateGameControls(false);
		autoModeEffects.SetActive(true);
		autoModeCellList = getRightWayStackFromPlayerPosition();
		autoMode = true;
		autoModeCurrentDestination = autoModeCellList[0].realWorldPosition;
		MusicManager.instance.autoModeSfx();
	}
	
	public void aUpdate() {
		Vector3 newPos = new Vector3(cameraTransform.position.x,cameraTransform.position.y,playerTransform.position.z);
		cameraTransform.position = Vector3.MoveTowards(cameraTransform.position,newPos, playerSpeed*Time.deltaTime/8);
		if(autoModeCurrentDestination != playerTransform.position) {
			playerTransform.position = Vector3.MoveTowards(playerTransform.position, autoModeCurrentDestination, playerSpeed*Time.deltaTime/4);
		}
		else {
			//se autoModeCurrentDestination corrisponde alla posizione di playerTransform,
			//salvo la cella in cui si trova ora in variabili d'appoggio x e y
			int previousZPos = playerPositionZinMaze;
			//aggiornando subito dopo la cella nella posizione di spawn game (onSpawnPlayer)
			playerPositionXinMaze = autoModeCellList[0].X;
			playerPositionZinMaze = autoModeCellList[0].Y;
			//rimuovendo la prima cella appena raggiunta dalla lista di celle del percorso corretto.
			autoModeCellList.RemoveAt(0);
			//se la cella è in cima alla colonna controllo se il player deve entrare in un altro maze
			if(previousZPos == mazeSizeZ-1 && playerPositionZinMaze == 0) {
				playerEnterNextMaze();
			}
			//se arrivo alla fine della lista in autoMode, termino l'autoMode
			//altrimenti aspetto nel frame successivo
			if(autoModeCellList.Count == 0) {
				autoMode = false;
				playerTrigger.setIfEnabled(true);
				autoModeEffects.SetActive(false);
				InputManager.activateGameControls(true);

				isMoving = false;
				direction = Vector3.zero;
				showPlayerArrows(true);
			} else {
				//aggiorno la nuova destinazione
				autoModeCurrentDestination = autoModeCellList[0].realWorldPosition;
			}
		}
	}
	
	/// <summary>
	/// Pushes the camera forward at 25 units per second until it is 5 ahead of the player, then
	/// notifies the game manager.
	/// </summary>
	private IEnumerator lastChanceMoveCam() {
		while(cameraTransform.position.z < playerTransform.position.z+5) {
			cameraTransform.Translate(Vector3.forward*Time.deltaTime*25);
			yield return null;
		}
		gm.finishedLastChanceMoveCamera();
	}

	public Vector3 getPlayerPositionForMissileExplosion() {
		return playerTransform.position;
	}

	public void playerHitByMissile() {
		//non uso lo scudo se il player è già esploso
		if(playerMeshRenderer.enabled == false) return;
		if(playerHasShield) {
			Instantiate(shieldDestroyPrefab, playerTransform.position, Quaternion.identity);
			StopCoroutine("shieldIsVanishing");
			removeShield();
		}
		else {
			gm.playerIsHitByDeathTrigger();
		}
	}

	public void activateShield() {
		playerHasShield = true;
		shieldEffect.renderer.enabled = true;
		shieldTimer = 0.0f;
		// Cancels a running flash sequence so a renewed shield is not removed by it.
		StopCoroutine("shieldIsVanishing");
	}

	private void shieldStartToVanish() {
		shieldTimer = 0.0f;
		StartCoroutine("shieldIsVanishing");
	}

	private IEnumerator shieldIsVanishing() {
		int flashes = 0;
		// Ten toggles at 0.1 s give a one second blink, ending visible before removal.
		while(flashes < 10) {
			flashes++;
			if(flashes%2 != 0) {
				shieldEffect.renderer.enabled = false;
			}
			else {
				shieldEffect.renderer.enabled = true;
			}
			yield return new WaitForSeconds(0.1f);
		}
		//dopo il lampeggio rimuove lo scudo
		removeShield();
	}

	private void removeShield() {
		playerHasShield = false;
		shieldEffect.renderer.enabled = false;
	}

	public GameType getGameType() {
		return gType;
	}

	public bool placeLetter(Vector3 letterPosition) {
		if(!needToPlaceALetter || gType != GameType.HYPER)
			return false;
		// One letter per run.
		letterObject.transform.position = letterPosition;
		needToPlaceALetter = false;
		return true;
	}

	//update del maze manager
	public void mUpdate() {
		if(autoMode) {
			aUpdate();
			return;
		}
		//scudo in vita
		if(shieldEffect.activeSelf && playerHasShield) {
			shieldTimer += Time.deltaTime;
			if(shieldTimer >= SHIELD_DELTA)
				shieldStartToVanish();
		}
		//prima dell'inizio del gioco
		float distance;
		if(gType == GameType.TUTORIAL) {
			//pseudo camera lag, al posto del player
			Vector3 newPos = new Vector3(cameraTransform.position.x,cameraTransform.position.y,playerTransform.position.z-20);
			cameraTransform.position = Vector3.MoveTowards(cameraTransform.position,newPos, playerSpeed*Time.deltaTime/8);
			distance = 0;
		}
		//durante il gioco
		else {
			//incremento speed verso target
			if(cameraCurrentSpeed < cameraTargetSpeed) {
				// Speed eases toward the target by one unit per second.
				cameraCurrentSpeed += Time.deltaTime;
				if(cameraCurrentSpeed >= cameraTargetSpeed) { cameraCurrentSpeed = cameraTargetSpeed; }
			}
			else if(cameraCurrentSpeed > cameraTargetSpeed) {
				cameraCurrentSpeed -= Time.deltaTime;
				if(cameraCurrentSpeed <= cameraTargetSpeed) { cameraCurrentSpeed = cameraTargetSpeed; }
			}

			//sistemo telecamera
			distance = cameraTransform.position.z-playerTransform.position.z;
			float fix = 1;
			// Past 10 units ahead, camera speed scales with distance: 30 units gives 3x.
			if(distance > 10) {
				fix = distance/10;
			}
			if(DEBUGMODE) Debug.Log("CAMERA RELATION: "+distance+" - FIX: "+fix);
			cameraTransform.Translate(Vector3.back*Time.deltaTime*cameraCurrentSpeed*fix);
		}

		if(!isMoving) {
			//se player non già in movimento verso destinazione
			//e c'è una nuova direzione e posso muovermi in quella direzione
			if(direction != Vector3.zero && canMoveTowardsDirection(direction)) {
				//la nuova destinazione sarà la prossima cella nella direzione scelta
				destination = getNextCellInDirection(direction);
				isMoving = true;
				showPlayerArrows(false);
			}
		}
		//in movimento
		else {	//se si supera il range della camera, si aumenta speed player
			distance = cameraTransform.position.z-playerTransform.position.z;
			// The farther the camera is ahead, which is positive distance, the smaller the player
			// step; at 25 units ahead the step shrinks by one unit.
			float playerSpeedFix = playerSpeed*Time.deltaTime - distance/25;
			//muovo il player verso la sua destinazione nel mondo
			playerTransform.position = Vector3.MoveTowards(playerTransform.position,destination.realWorldPosition,playerSpeedFix);
			//se il player raggiunge la destinazione
			if(playerTransform.position == destination.realWorldPosition) {
				//salvo nuova posizione del player nel maze
				playerPositionXinMaze = destination.X;
				playerPositionZinMaze = destination.Y;
				//se raggiunge cella con powerup
				if(destination.hasPowerUp) {
					//rimuove powerup
					destination.hasPowerUp = false;
					//setta isMoving a false per permettere al player di deciderne la direzione
					isMoving = false;
					direction = Vector3.zero;
					showPlayerArrows(true);
					//esce, in attesa del prossimo frame di update
					return;
				}
				//numero di muri della cella corrente
				int nWalls = getCurrentCellWallsNumber();
				//attraversamento cella, la prossima destinazione è la prossima cella in cui si trova
				if(nWalls == 2) {
					//se si può sempre muovere nella stessa direzione
					//la prossima destinazione è prossima cella nella stessa direzione
					if(canMoveTowardsDirection(direction)) {
						destination = getNextCellInDirection(direction);
					}
					//altrimenti la prossima direzione è quella per raggiungere l'angolo possibile
					else {
						direction = getDirectionInTurningCell(direction);
						destination = getNextCellInDirection(direction);
					}
				}
				//cella d'angolo, sosta fino nuova direzione
				else {
					MusicManager.instance.stopSfx();
					isMoving = false;
					direction = Vector3.zero;
					showPlayerArrows(true);
				}
			}
		}
	}

	public float getCameraCurrentSpeed() {
		return cameraCurrentSpeed;
	}
}
