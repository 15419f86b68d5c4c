/*
 * Builds the StartScene, GameScene and ExpTutorialScene hierarchies in code and registers each
 * builder with Driver, which runs it whenever that scene loads. Small helpers create a named
 * object under a parent and add the one component it needs. A button is only a label, so the
 * player program clicks it by object name and prints its caption as label text. Objects passed
 * through prefab become assets that stay out of the scene until a script copies them, while the
 * rest is live as soon as the builder returns; the builders then wire the scripts' public fields
 * to these objects.
 */
using UnityEngine;

// The game's three scenes, built in code in place of Unity's scene files.
public static class Scenes {
	/// <summary>
	/// This only maps each name to its builder; nothing is built until Driver.LoadScene calls one,
	/// and a name registered twice keeps the later builder.
	/// </summary>
	public static void Register() {
		Driver.RegisterScene("StartScene", buildStart);
		Driver.RegisterScene("GameScene", buildGame);
		Driver.RegisterScene("ExpTutorialScene", buildExpTutorial);
	}

	static GameObject obj(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The position is set after parenting, so it is relative to the parent: sphere1 at (3, 0, 0)
	/// under poly at (0, 0, 10) sits 3 units along x from poly.
	/// </summary>
	static GameObject obj(string name, GameObject parent, Vector3 localPosition) {
		GameObject go = obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// Returns the object so the call can wrap a builder call. Its children and their scripts stay
	/// inactive with it, and Driver runs no Start on them until the object is activated.
	/// </summary>
	static GameObject inactive(GameObject go) {
		go.SetActive(false);
		return go;
	}

	static UILabel label(string name, GameObject parent, string text) {
		// The object, not the label, carries the name, so GameObject.Find and Driver.Click reach
		// it by that name, and Program prints that name beside the text.
		UILabel l = obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// A button is clicked by its name and shows its caption in its own label.
	static GameObject button(string name, GameObject parent, string caption) {
		return label(name, parent, caption).gameObject;
	}

	static GameObject sprite(string name, GameObject parent, string spriteName) {
		GameObject go = obj(name, parent);
		go.AddComponent<UISprite>().spriteName = spriteName;
		return go;
	}

	static GameObject mesh(string name, GameObject parent, Material mat) {
		GameObject go = obj(name, parent);
		go.AddComponent<MeshRenderer>().material = mat;
		return go;
	}

	// A particle effect; destroyAfter > 0 makes it remove itself.
	static GameObject fx(string name, GameObject parent, float destroyAfter) {
		GameObject go = obj(name, parent);
		go.AddComponent<ParticleSystem>();
		// Each effect gets its own Material, so a color set on one effect's material leaves every
		// other effect unchanged.
		go.AddComponent<Renderer>().material = new Material();
		if (destroyAfter > 0) go.AddComponent<DestroyScript>().destroyAfter = destroyAfter;
		return go;
	}

	static BoxCollider box(GameObject go, Vector3 size, bool isTrigger) {
		BoxCollider c = go.AddComponent<BoxCollider>();
		// The box is centred on the object, so a 2 x 2 x 2 box reaches 1 unit each way from its
		// position.
		c.center = Vector3.zero;
		c.size = size;
		c.isTrigger = isTrigger;
		return c;
	}

	// A tagged trigger, e.g. a pickup; mat == null leaves it unseen.
	static GameObject trigger(string name, string tag, Vector3 size, Material mat) {
		GameObject go = mat != null ? mesh(name, null, mat) : obj(name, null);
		go.tag = tag;
		// The trigger itself has no Rigidbody, so Driver reports its contacts only with colliders
		// whose object carries one, such as the player's box.
		box(go, size, true);
		return go;
	}

	static GameObject prefab(GameObject go) {
		// Marks the object and all its children as assets and returns the same object, so the
		// builders can keep wiring fields on it after the call.
		return Driver.Asset(go);
	}

	// A tutorial overlay: its text, and a continue button shown after a second.
	static GameObject panel(string name, string continueName, string about) {
		GameObject go = obj(name, null);
		TutorialTouchScript t = go.AddComponent<TutorialTouchScript>();
		// Every panel's text is named tutorialText, and buildGame's movements panel looks it up by
		// that name. The continue button's name differs per panel, so each button can be clicked
		// on its own.
		label("tutorialText", go, about);
		t.continueButton = button(continueName, go, "CONTINUE");
		t.timeDelta = 1f;
		return go;
	}

	static void buildStart() {
		GameObject ui = obj("UI Root", null);
		obj("BlackScreen", ui).AddComponent<UIPanel>();
		GameObject menu = obj("StartMenu", ui);
		menu.AddComponent<AudioSource>();
		// Every button and submenu here is built active and handed to StartMenuScript through its
		// fields. Only what a script hides during the first frame stays out of the first report.
		StartMenuScript s = menu.AddComponent<StartMenuScript>();
		label("title", menu, "MAZE").gameObject.AddComponent<VibratingTextScript>();
		s.playMenuButton = button("playButton", menu, "PLAY");
		s.tutorialButton = button("tutorialButton", menu, "TUTORIAL");
		s.proMenuButton = button("proButton", menu, "GO PRO");
		s.optionsMenuButton = button("optionsButton", menu, "OPTIONS");
		s.otherGamesButton = button("otherGamesButton", menu, "OTHER GAMES");
		s.otherGamesButton.AddComponent<MysteriousScript>();
		s.getMusicButton = button("musicButton", menu, "GET THE MUSIC");
		s.getOnAppStoreButton = button("appStoreButton", menu, "GET IT ON THE APP STORE");
		s.optionsMenu = obj("optionsMenu", menu);
		s.restorePurchaseButton = button("restorePurchaseButton", s.optionsMenu, "RESTORE PURCHASE");
		s.backFromOptionsMenuButton = button("backFromOptions", s.optionsMenu, "BACK");
		// The play menu: the modes, each with a locked twin that Start shows instead.
		s.playMenu = obj("playMenu", menu);
		s.hyperModeButton = button("hyperButton", s.playMenu, "HYPER");
		s.minimalModeButton = button("minimalButton", s.playMenu, "MINIMAL");
		s.extremeModeButton = button("extremeButton", s.playMenu, "EXTREME");
		// The locked twins start inactive, and the explanation labels under them, both named l2,
		// stay hidden with them, as does collectedLetters.
		s.lockedMinimalButton = inactive(button("lockedMinimal", s.playMenu, "MINIMAL (LOCKED)"));
		label("l2", s.lockedMinimalButton, "MINIMAL MODE IS LOCKED");
		s.lockedExtremeButton = inactive(button("lockedExtreme", s.playMenu, "EXTREME (LOCKED)"));
		label("l2", s.lockedExtremeButton, "COLLECT THE LETTERS OF EXTREME TO UNLOCK");
		label("collectedLetters", s.lockedExtremeButton, "");
		s.backFromPlayMenuButton = button("backFromPlayMenu", s.playMenu, "BACK");
		// Level badges; Start shows the saved level's.
		GameObject[] p = new GameObject[6];
		// Badge i is named p(i+1) and reads LV (i+1), so i = 0 gives p1 with LV 1; all six start
		// inactive.
		for (int i = 0; i < 6; i++) p[i] = inactive(label("p" + (i + 1), menu, "LV " + (i + 1)).gameObject);
		s.p1 = p[0]; s.p2 = p[1]; s.p3 = p[2]; s.p4 = p[3]; s.p5 = p[4]; s.p6 = p[5];
		s.mainMat = new Material();
		s.playerMat = new Material();

		// The debug object sits at the scene root, outside UI Root, and SecretDebugScript knows it
		// only through debugObject.
		GameObject debug = obj("StartSceneDebug", null);
		debug.AddComponent<StartSceneDebug>().proButton = s.proMenuButton;
		obj("secretDebug", ui).AddComponent<SecretDebugScript>().debugObject = debug;
		obj("priceInfo", null).AddComponent<RetrievePriceInfo>();

		// Decorations.
		obj("grid", null).AddComponent<StartMenuGrid>().parallaxImg = new Sprite();
		GameObject logo = obj("titleLogo", null);
		logo.AddComponent<SpriteRenderer>().sprite = new Sprite();
		logo.AddComponent<TitleLerpColor>();
		// poly sits 10 units along z, with its three spheres 3 units out from it along x, y and z.
		GameObject poly = obj("poly", null, new Vector3(0, 0, 10));
		polyscript ps = poly.AddComponent<polyscript>();
		ps.mat = new Material();
		ps.vertex = obj("vertex", poly);
		ps.sphere1 = obj("sphere1", poly, new Vector3(3, 0, 0));
		ps.sphere2 = obj("sphere2", poly, new Vector3(0, 3, 0));
		ps.sphere3 = obj("sphere3", poly, new Vector3(0, 0, 3));
	}

	static void buildGame() {
		// Materials are shared by role: the walls, the letter mesh and the tunnels use mainMat,
		// while power-ups, spawned cubes and TutorialEnd use cubeMat. SpawnManager holds every
		// material but enemyMat, so a color set on one of them reaches every object that uses it.
		Material mainMat = new Material(), playerMat = new Material(), arrowsMat = new Material();
		Material laserMat = new Material(), cubeMat = new Material(), enemyMat = new Material();
		Sprite circleSprite = new Sprite();

		// The UI comes first, so that its Starts run before GameManagerScript.Start hides the menus.
		GameObject ui = obj("UI Root", null);
		// As NGUI's root: a pixel of the UI is 2 / screen height world units.
		ui.transform.localScale = Vector3.one * (2f / Screen.height);
		ui.AddComponent<DisplayFPS>();
		obj("BlackScreen", ui).AddComponent<UISprite>();
		label("countDown", ui, "");
		label("nextStage", ui, "NEXT STAGE");
		GameObject uiCamera = obj("uiCamera", ui);
		uiCamera.AddComponent<Camera>();
		UIViewport viewport = uiCamera.AddComponent<UIViewport>();
		// Buttons that InputManager needs are kept in locals and handed to it once the GameManager
		// object exists further down.
		GameObject pauseButton = button("pauseButton", ui, "PAUSE");
		GameObject pause = obj("PauseScreen", ui);
		GameObject resume = button("resumeButton", pause, "RESUME");
		GameObject quit = button("quitButton", pause, "QUIT");
		GameObject buyFromPause = button("buyEnergyFromPause", pause, "BUY ENERGY");
		GameObject last = obj("lastChanceMenu", ui);
		label("continueLabel", last, "CONTINUE?");
		label("LastCountDown", last, "10").gameObject.AddComponent<LastChanceCountdown>();
		GameObject accept = button("acceptLastChance", last, "YES");
		GameObject refuse = button("refuseLastChance", last, "NO");
		GameObject buyFromLast = button("buyEnergyFromLastChance", last, "BUY ENERGY");

		// Its UIPanel starts at alpha 1. Once a script sets it to 0 or below, Program treats every
		// label under the result screen as hidden, whether active or not.
		GameObject result = obj("resultScreen", ui);
		result.AddComponent<UIPanel>();
		result.AddComponent<AudioSource>();
		ResultScreenScript rs = result.AddComponent<ResultScreenScript>();
		rs.resultScreenBg = sprite("resultBg", result, "bg");
		rs.gameModeLabel = label("gameMode", result, "").gameObject;
		rs.timeObject = label("time", result, "").gameObject;
		rs.oldRecordObject = label("record", result, "").gameObject;
		rs.newRecordObject = label("newRecord", result, "NEW RECORD!").gameObject;
		rs.gainedPointsObject = label("gainedPoints", result, "").gameObject;
		rs.totalPointsObject = label("totalPoints", result, "").gameObject;
		rs.lvUpObject = label("lvUp", result, "LEVEL UP!").gameObject;
		// Being a child of lvUp, it shows and hides with that label's object.
		rs.bonusPerLvUpObject = label("bonusPerLvUp", rs.lvUpObject, "").gameObject;
		rs.unlockProObject = obj("unlock_pro", result);
		rs.goProButton = button("goProButton", rs.unlockProObject, "GO PRO");
		// Shares its name with the start menu's button, which LoadScene has already destroyed, so
		// a click on appStoreButton in this scene reaches this one.
		rs.getOnAppStoreObject = button("appStoreButton", result, "GET IT ON THE APP STORE");
		GameObject buyFromResult = button("buyEnergyFromResult", result, "BUY ENERGY");
		rs.resultSubMenu = obj("resultSubMenu", result);
		rs.shareFbButton = button("shareFbButton", rs.resultSubMenu, "SHARE ON FACEBOOK");
		rs.shareTwButton = button("shareTwButton", rs.resultSubMenu, "SHARE ON TWITTER");
		rs.webRetryObject = obj("webRetry", result);
		GameObject retry = button("retryButton", rs.webRetryObject, "RETRY");
		rs.retrySubTextForWeb = label("retrySubText", rs.webRetryObject, "OR PRESS SPACE").gameObject;
		GameObject toMenu = button("menuButton", rs.webRetryObject, "MAIN MENU");
		// Deactivated only after its children are built, so the retry and menu buttons and their
		// subtext start hidden with it.
		rs.webRetryObject.SetActive(false);

		GameObject powers = obj("powersMenu", ui);
		GameObject[] icons = new GameObject[3];
		// The icons are named 0, 1 and 2 with sprites power0 to power2, so click 1 sends OnClick
		// to the second power button.
		for (int i = 0; i < 3; i++) icons[i] = sprite(i.ToString(), powers, "power" + i);
		GameObject energy = label("energy", ui, "0").gameObject;
		energy.AddComponent<ParticelleInPrimoPiano>();
		EnergyIcon energyIcon = energy.AddComponent<EnergyIcon>();
		energyIcon.normalParticles = fx("normalParticles", energy, 0);
		energyIcon.redParticles = fx("redParticles", energy, 0);
		label("playTime", ui, "00:00:00");
		GameObject tips = obj("tutorialTips", ui);
		label("tipLabel", tips, "");
		// Hidden after its label is built, in the same way as webRetry.
		tips.SetActive(false);

		GameObject gmObject = obj("GameManager", null);
		GameManagerScript gm = gmObject.AddComponent<GameManagerScript>();
		// InputManager shares the object named GameManager with GameManagerScript; Program.keyFor
		// finds that object by name to read the game type.
		InputManager input = gmObject.AddComponent<InputManager>();
		gm.uiRoot = ui;
		gm.font = new Font();
		gm.tutorialTips = tips;
		input.retryButton = retry;
		input.returnToMenuButton = toMenu;
		input.pauseButton = pauseButton;
		input.resumeButton = resume;
		input.quitButton = quit;
		input.buyEnergyFromPauseButton = buyFromPause;
		input.buyEnergyFromResultScreenButton = buyFromResult;
		input.buyEnergyFromLastChanceButton = buyFromLast;
		input.lastChanceButton = accept;
		input.returnFromLastChanceMenuButton = refuse;
		input.powerButton0 = icons[0];
		input.powerButton1 = icons[1];
		input.powerButton2 = icons[2];
		GameObject debug = obj("debugGameObject", null);
		debug.AddComponent<DebugScript>();
		// Handed over already inactive, so DebugScript's Start does not run until something
		// activates it.
		gm.debugGameObject = inactive(debug);

		// The maze, its cell (four walls) and what the maze places in its cells.
		GameObject mmObject = obj("MazeManager", null);
		MazeManager mm = mmObject.AddComponent<MazeManager>();
		// A template cell whose four walls sit 3 units from its centre and 1.5 up. North and South
		// are 6 wide along x, East and West are 6 deep along z, so i = 1 (East) sits at (3, 1.5,
		// 0) with a (0.5, 3, 6) box.
		GameObject cell = obj("Cell", null);
		cell.AddComponent<aCell>();
		string[] sides = { "North", "East", "South", "West" };
		Vector3[] wallAt = { new Vector3(0, 1.5f, 3), new Vector3(3, 1.5f, 0), new Vector3(0, 1.5f, -3), new Vector3(-3, 1.5f, 0) };
		for (int i = 0; i < 4; i++) {
			GameObject wall = mesh(sides[i], cell, mainMat);
			wall.tag = "maze";
			wall.transform.localPosition = wallAt[i];
			// Wall colliders are disabled, so Driver leaves the walls out of contact checks even
			// though each has a Rigidbody.
			box(wall, i % 2 == 0 ? new Vector3(6, 3, 0.5f) : new Vector3(0.5f, 3, 6), false).enabled = false;
			wall.AddComponent<Rigidbody>();
		}
		GameObject maze = obj("Maze", null);
		MyMaze myMaze = maze.AddComponent<MyMaze>();
		// Until prefab marks it, a template is a scene object; marking takes it and its children
		// out of the scene, so no template is itself started or collided with.
		myMaze.cellPrefab = prefab(cell);
		myMaze.enemyPrefab = prefab(trigger("Enemy", "Enemy", new Vector3(2, 2, 2), enemyMat));
		GameObject pUp = trigger("PowerUp", "PowerUp", new Vector3(2, 2, 2), cubeMat);
		pUp.AddComponent<MoveUpDown>();
		myMaze.pUpPrefab = prefab(pUp);
		GameObject letter = trigger("Letter", "Letter", new Vector3(2, 2, 2), null);
		// The letter trigger has no material of its own; its visible part is this child mesh,
		// which also carries a MeshFilter.
		mesh("letterMesh", letter, mainMat).AddComponent<MeshFilter>();
		// MyMaze and MazeManager share the one letter asset.
		myMaze.letterPrefab = mm.letterPrefab = prefab(letter);
		myMaze.correctPathPrefab = prefab(fx("CorrectPath", null, 0));
		// A copy of this maze asset keeps its prefab fields pointing at the shared assets above,
		// since those lie outside the copied hierarchy.
		mm.mazePrefab = prefab(maze);

		// The player's cube: trigger, flare, auto-mode effect and direction arrows.
		GameObject player = obj("Player", null);
		PlayerTriggerScript pts = player.AddComponent<PlayerTriggerScript>();
		pts.enemyEffectPrefab = prefab(fx("EnemyHitEffect", null, 2));
		pts.pUpEffectPrefab = prefab(fx("PowerUpEffect", null, 2));
		pts.letterEffectPrefab = prefab(fx("LetterEffect", null, 2));
		// The player's box is solid and carries the Rigidbody. This lets the pickups, enemies and
		// death trigger, none of which has a Rigidbody, report contact with it.
		box(player, new Vector3(3, 3, 3), false);
		player.AddComponent<Rigidbody>();
		obj("flare", player).AddComponent<LensFlare>();
		fx("auto", player, 0);
		GameObject directions = obj("directions", player);
		// These are the arrow names that Program.keyFor maps; each arrow sits 4 units out, with up
		// at +z and left at -x.
		string[] arrows = { "up", "down", "left", "right" };
		Vector3[] arrowAt = { new Vector3(0, 0, 4), new Vector3(0, 0, -4), new Vector3(-4, 0, 0), new Vector3(4, 0, 0) };
		for (int i = 0; i < 4; i++) {
			GameObject arrow = mesh(arrows[i], directions, arrowsMat);
			arrow.transform.localPosition = arrowAt[i];
			arrow.AddComponent<ArrowPulse>();
		}
		// Copies are named Player(Clone), the name Program.look searches for.
		mm.playerPrefab = prefab(player);
		GameObject[] lv = new GameObject[6];
		// The six level meshes, lv1 to lv6, all use playerMat.
		for (int i = 0; i < 6; i++) lv[i] = prefab(mesh("lv" + (i + 1), null, playerMat));
		mm.lv1Prefab = lv[0]; mm.lv2Prefab = lv[1]; mm.lv3Prefab = lv[2];
		mm.lv4Prefab = lv[3]; mm.lv5Prefab = lv[4]; mm.lv6Prefab = lv[5];
		mm.shieldPrefab = prefab(mesh("Shield", null, new Material()));
		mm.shieldDestroyPrefab = prefab(fx("ShieldDestroyEffect", null, 2));
		mm.vanishEffectPrefab = prefab(fx("VanishEffect", null, 2));
		mm.respawnEffectPrefab = prefab(fx("RespawnEffect", null, 2));
		mm.explodeEffectPrefab = prefab(fx("ExplodeEffect", null, 2));

		// Scenery: laser, floating cubes, particles, light and tunnels.
		GameObject smObject = obj("SpawnManager", null);
		SpawnManager sm = smObject.AddComponent<SpawnManager>();
		sm.mainMat = mainMat;
		sm.playerMat = playerMat;
		sm.arrowsMat = arrowsMat;
		sm.laserMat = laserMat;
		sm.spawnedObjectsMat = cubeMat;
		// The laser hangs off SpawnManager at (21, 0, -150), and its inner line is a child with
		// the same material.
		GameObject laser = obj("laser", smObject, new Vector3(21, 0, -150));
		laser.AddComponent<Rotate>().forward = true;
		laser.AddComponent<LineRenderer>().material = laserMat;
		GameObject innerLine = obj("innerLine", laser);
		innerLine.AddComponent<LineRenderer>().material = laserMat;
		laser.AddComponent<LineScript>().innerLineObject = innerLine;
		sm.laserObject = laser;
		GameObject cube = mesh("SpawnedCube", null, cubeMat);
		Rotate spin = cube.AddComponent<Rotate>();
		spin.speed = 45;
		spin.up = true;
		// Spawned cubes turn at speed 45 with up set, which each copy keeps because Rotate's
		// public fields are copied.
		sm.spawnedCubePrefab = prefab(cube);
		sm.endParticleEffect = fx("endParticles", smObject, 0);
		sm.endParticleEffect.AddComponent<LensFlare>();
		sm.endExtendedParticleEffect = fx("endExtendedParticles", smObject, 0);
		sm.tunnelParticleEffect = fx("tunnelParticles", smObject, 0);
		sm.chaosParticleEffect = fx("chaosParticles", smObject, 0);
		fx("chaosParticles2", sm.chaosParticleEffect, 0);
		sm.lightParticleEffect = fx("lightParticles", smObject, 0);
		sm.light = obj("light", smObject);
		sm.light.AddComponent<Light>();
		string[] tunnels = { "SquareTunnel", "PentaTunnel", "HexaTunnel", "OctaTunnel", "CircleTunnel" };
		GameObject[] tunnel = new GameObject[5];
		// Tunnel i pairs with its name by index, so 0 is SquareTunnel and 4 is CircleTunnel.
		for (int i = 0; i < 5; i++) {
			GameObject t = mesh(tunnels[i], null, mainMat);
			t.AddComponent<Move>().forward = true;
			tunnel[i] = prefab(t);
		}
		sm.squareTunnelPrefab = tunnel[0]; sm.pentaTunnelPrefab = tunnel[1]; sm.hexaTunnelPrefab = tunnel[2];
		sm.octaTunnelPrefab = tunnel[3]; sm.circleTunnelPrefab = tunnel[4];

		// The camera rig; its first child is the camera itself.
		GameObject cameraRoot = obj("MainCamera", null, new Vector3(21, 60, -20));
		// Tagged MainCamera so that Camera.main finds it; its Camera is also the UI viewport's
		// source.
		GameObject cam = obj("cam", cameraRoot);
		cam.tag = "MainCamera";
		viewport.sourceCamera = cam.AddComponent<Camera>();
		cam.AddComponent<CameraMovements>();
		cam.AddComponent<ExtremeCamera>();
		// The corner markers sit 60 units ahead of the camera and span 40 by 24 units, from (-20,
		// 12) to (20, -12).
		viewport.topLeft = obj("topLeft", cam, new Vector3(-20, 12, 60)).transform;
		viewport.bottomRight = obj("bottomRight", cam, new Vector3(20, -12, 60)).transform;
		// hitEffect lives under the camera, so it moves with it.
		gm.hitEffect = fx("hitEffect", cam, 0);

		GameObject rightLine = obj("RightLineObject", null);
		rightLine.AddComponent<RightLineScript>();
		fx("rParticles", rightLine, 0);

		// Missiles (EXTREME) start from the camera rig.
		MissileManager missiles = obj("MissileManager", cameraRoot).AddComponent<MissileManager>();
		GameObject missile = mesh("Missile", null, new Material());
		missile.AddComponent<TrailRenderer>();
		MissileScript ms = missile.AddComponent<MissileScript>();
		ms.targetEffectPrefab = prefab(fx("MissileTarget", null, 0));
		ms.explodeEffect = prefab(fx("MissileExplosion", null, 2));
		// The missile's target marker and explosion are separate assets, and every missile copy
		// points at the same two.
		missiles.missilePrefab = prefab(missile);

		// The death trigger spans every maze (x 0..42) at the camera's feet.
		gm.deathTriggerPrefab = prefab(trigger("DeathTrigger", "Death_Trigger", new Vector3(120, 20, 1), null));
		// TutorialEnd is visible through cubeMat, unlike the death trigger, which has no material.
		gm.tutorialEndPrefab = prefab(trigger("TutorialEnd", "TutorialEnd", new Vector3(2, 2, 2), cubeMat));

		// Tutorial overlays.
		GameObject moves = panel("tutorialMovements", "continueMovements", "MOVE THE CUBE WITH THE ARROW KEYS");
		// A cube object at (-118, -9, 0) under the panel serves as the hand's playerTransform; the
		// four arrow objects are its children.
		GameObject tutorialCube = obj("tutorialCube", moves, new Vector3(-118, -9, 0));
		TutorialHandScript hand = obj("hand", moves).AddComponent<TutorialHandScript>();
		// Found among the panel's direct children by the name that panel gave its text.
		hand.labelObject = moves.transform.Find("tutorialText").gameObject;
		hand.playerTransform = tutorialCube.transform;
		hand.upArrow = obj("upArrow", tutorialCube);
		hand.downArrow = obj("downArrow", tutorialCube);
		hand.leftArrow = obj("leftArrow", tutorialCube);
		hand.rightArrow = obj("rightArrow", tutorialCube);
		GameObject flick = obj("circle", hand.gameObject);
		flick.AddComponent<SpriteRenderer>().sprite = circleSprite;
		flick.AddComponent<TutorialCircleFlickScript>();
		gm.tutorialMovementsPrefab = prefab(moves);
		gm.tutorialPupsPrefab = prefab(panel("tutorialPups", "continuePups", "POWER-UPS GIVE ENERGY, ENEMIES TAKE IT"));
		GameObject powersMenu = panel("tutorialPowersMenu", "continuePowersMenu", "HOLD TO OPEN THE POWERS MENU");
		// The powers menu image is a sprite child of this panel and is handed to
		// TutorialHandMenuScript.
		powersMenu.AddComponent<TutorialHandMenuScript>().powerMenu = sprite("powersMenuImage", powersMenu, "powers");
		gm.tutorialPowersMenuPrefab = prefab(powersMenu);
		GameObject powersUse = panel("tutorialPowersUse", "continuePowersUse", "DRAG ONTO A POWER AND RELEASE TO USE IT");
		GameObject powersHand = obj("hand", powersUse);
		powersHand.AddComponent<TutorialHandPowersScript>();
		// Both hand circles use the one circleSprite; this one gets the hold script, and the
		// movements panel's circle gets the flick script.
		GameObject hold = obj("circle", powersHand);
		hold.AddComponent<SpriteRenderer>().sprite = circleSprite;
		hold.AddComponent<TutorialCircleHoldScript>();
		gm.tutorialPowersUsePrefab = prefab(powersUse);
		gm.tutorialLastPrefab = prefab(panel("tutorialLast", "continueLast", "TUTORIAL COMPLETE"));
	}

	/// <summary>
	/// Builds a single screen under its own UI Root: the text, the CONTINUE and GO PRO buttons
	/// handed to TutorialExpTouchScript, and two fresh materials.
	/// </summary>
	static void buildExpTutorial() {
		GameObject ui = obj("UI Root", null);
		GameObject screen = obj("ExpTutorial", ui);
		TutorialExpTouchScript t = screen.AddComponent<TutorialExpTouchScript>();
		label("expText", screen, "PLAY TO EARN EXP: EVERY LEVEL UP GIVES ENERGY");
		t.continueButton = button("continueButton", screen, "CONTINUE");
		t.goProButton = button("goProButton", screen, "GO PRO");
		t.mainMat = new Material();
		t.playerMat = new Material();
	}
}
