using UnityEngine;
using Xunit;

// The start menu and its debug buttons, store hooks, the exp tutorial scene and small components.
public class MenuTests {
	static int pref(string key) { return PlayerPrefs.GetInt(key); }
	static float black() { return Play.find("BlackScreen").GetComponent<UIPanel>().alpha; }
	static Vector3 at(string name) { return Play.find(name).transform.position; }
	static Transform cam { get { return Play.find("cam").transform; } }
	static string lastScene() { return Driver.Events.FindLast(e => e.StartsWith("scene: ")); }
	static float angle(Quaternion a, Quaternion b) {
		return (float)System.Math.Acos(System.Math.Min(1, System.Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w))) * 2 * Mathf.Rad2Deg;
	}
	// The GUI label drawn just before the first one that starts so.
	static string labelBefore(string prefix) { return Driver.GuiLabels[Driver.GuiLabels.FindIndex(l => l.StartsWith(prefix)) - 1]; }

	// Stands still until the death trigger catches the cube and the result screen offers retry.
	static void waitForRetry() {
		for (int i = 0; i < 60 * 20 && !Play.active("retryButton"); i++) Driver.Step();
		Assert.True(Play.active("retryButton"));
	}

	// From the menu, with the DEBUG button pressed, into a run of that mode's button, up to play.
	static void debugRun(string modeButton) {
		Driver.Step();
		Driver.Gui("DEBUG");
		Driver.Wait(3);
		Driver.Click(modeButton);
		Driver.Wait(1.7f);
		Assert.Equal("scene: GameScene", lastScene());
		Driver.Wait(3.5f);
	}

	// Job 1: first launch seeds progress; the menu shows the saved level and locks, then fades in.
	[Theory]
	[InlineData(0, 0, 0, "       ")]
	[InlineData(3, 3, 7, "EXT    ")]
	[InlineData(6, 7, 0, null)]
	public void startMenuShowsProgressAndFadesIn(int lv, int letters, int minimal, string collected) {
		if (lv == 0) Play.start();
		else Play.start(("lv", lv), ("Letters", letters), ("unlockMinimal", minimal), ("Tutorial", 7), ("Energy", 50));
		Random.seed = 3;
		Driver.Step();
		if (lv == 0) Assert.Equal((1, 0, 0, 0, 6, 0), (pref("lv"), pref("exp"), pref("unlockMinimal"), pref("Tutorial"), pref("ExpTutorial"), pref("Pro")));
		else Assert.Equal(7, pref("Tutorial"));
		for (int i = 1; i <= 6; i++) Assert.Equal(i == System.Math.Max(lv, 1), Play.active("p" + i));
		Assert.Equal(33, pref("Energy"));
		Assert.Equal((minimal == 7, minimal != 7), (Play.active("minimalButton"), Play.active("lockedMinimal")));
		Assert.Equal((letters == 7, letters < 7), (Play.active("extremeButton"), Play.active("lockedExtreme")));
		if (collected != null) Assert.Equal(collected, Play.text("collectedLetters"));

		// Black for 2 s, then the fade-in with the menu music.
		Vector3 grid = at("grid1"), sphere = at("sphere1");
		SpriteRenderer title = Play.find("titleLogo").GetComponent<SpriteRenderer>();
		Color colour = title.color;
		AudioSource music = Play.find("MusicManager").GetComponent<AudioSource>();
		Driver.Wait(1.9f);
		Assert.Equal((1f, false), (black(), music.isPlaying));
		Driver.Wait(0.7f);
		Assert.Equal((0f, true), (black(), music.isPlaying));
		Assert.True(music.volume >= 0.99f);

		// Decorations: grid, title colour, polyscript spheres, vibrating title, then OTHER and GAMES.
		Assert.True(at("grid1").x < grid.x);
		Assert.NotEqual(colour, title.color);
		Assert.NotEqual(sphere, at("sphere1"));
		Assert.NotEqual(Vector3.zero, Play.find("title").transform.localPosition);
		bool other = false;
		for (int i = 0; i < 60 * 20 && Play.text("otherGamesButton") != "GAMES"; i++, Driver.Step()) other |= Play.text("otherGamesButton") == "OTHER";
		Assert.True(other && Play.text("otherGamesButton") == "GAMES");
		Play.errorsFree();
	}

	// Job 2: a locked mode's hint shows for 3 s, a new tap restarts that, then it fades in about 1 s.
	[Theory]
	[InlineData("lockedMinimal")]
	[InlineData("lockedExtreme")]
	public void lockedModeHintShowsThenFades(string button) {
		Play.start();
		Driver.Wait(3);
		UILabel hint = Play.find(button).transform.Find("l2").GetComponent<UILabel>();
		Assert.Equal(0f, hint.alpha);
		Driver.Click(button);
		Assert.Equal(1f, hint.alpha);
		Driver.Wait(2.5f);
		Driver.Click(button);
		Driver.Wait(2.9f);
		Assert.Equal(1f, hint.alpha);
		Driver.Wait(0.6f);
		Assert.InRange(hint.alpha, 0.1f, 0.9f);
		Driver.Wait(0.7f);
		Assert.Equal(0f, hint.alpha);
	}

	// Job 3: play / space / a mode button / tutorial set the prefs, fade to black and load GameScene;
	// mode taps before the fade-in has finished do nothing.
	[Theory]
	[InlineData("playButton", 1, 7)]
	[InlineData("space", 1, 7)]
	[InlineData("hyperButton", 1, 3)]
	[InlineData("minimalButton", 0, 3)]
	[InlineData("extremeButton", 2, 3)]
	[InlineData("tutorialButton", 9, 0)]
	public void startingARun(string action, int mode, int tutorial) {
		Play.start(("lv", 1), ("mode", 9), ("Tutorial", 3), ("unlockMinimal", 7), ("Letters", 7));
		System.Action press = () => { if (action == "space") Driver.Key("space"); else Assert.True(Driver.Click(action)); };
		Driver.Wait(1);
		if (action != "tutorialButton") press();
		Driver.Wait(2);
		Assert.Equal((9, 3, 0f), (pref("mode"), pref("Tutorial"), black()));
		press();
		Assert.Equal((mode, tutorial), (pref("mode"), pref("Tutorial")));
		Driver.Wait(0.5f);
		Assert.InRange(black(), 0.3f, 0.9f);
		Assert.Equal("scene: StartScene", lastScene());
		Driver.Wait(1.2f);
		Assert.Equal("scene: GameScene", lastScene());
	}

	// Job 4: the link buttons open their addresses; the back buttons close their submenus.
	[Fact]
	public void menuLinksAndBackButtons() {
		Play.start();
		Driver.Step();
		foreach (string b in new[] { "appStoreButton", "musicButton", "otherGamesButton" }) Driver.Click(b);
		Assert.Equal(new[] { "open: http://appstore.com/hypermazearcade", "open: http://composer.example/album/hyper-maze-arcade-ost",
			"open: http://appstore.com/examplestudio" }, Driver.Events.FindAll(e => e.StartsWith("open: ")));
		Assert.True(Driver.Click("backFromOptions"));
		Assert.False(Play.active("optionsMenu"));
		Assert.True(Driver.Click("backFromPlayMenu"));
		Assert.False(Play.active("playMenu") || Play.active("hyperButton"));
	}

	// Job 15: with ExpTutorial 7, retry opens the exp tutorial scene once; continue plays on; a
	// bought Pro hides its pro button.
	[Fact]
	public void expTutorialSceneOpensOnceOnRetry() {
		Play.run(1, ("ExpTutorial", 7));
		waitForRetry();
		Driver.Click("retryButton");
		Driver.Wait(0.05f);
		Assert.Equal("scene: ExpTutorialScene", lastScene());
		Assert.Equal(2, pref("ExpTutorial"));
		Assert.True(Play.active("goProButton"));
		Driver.Click("continueButton");
		Driver.Step();
		Assert.Equal("scene: GameScene", lastScene());

		// Once: the next retry starts a new run in place.
		int scenes = Driver.Events.FindAll(e => e.StartsWith("scene: ")).Count;
		Driver.Wait(6.5f);
		waitForRetry();
		Driver.Click("retryButton");
		Driver.Step();
		Assert.Equal(scenes, Driver.Events.FindAll(e => e.StartsWith("scene: ")).Count);
		Assert.Equal("GET READY\n", Play.text("countDown"));

		// Pro bought on the result screen: the scene hides its pro button.
		Driver.Wait(6.5f);
		waitForRetry();
		PlayerPrefs.SetInt("ExpTutorial", 7);
		PlayerPrefs.SetInt("Pro", 7);
		Driver.Click("retryButton");
		Driver.Wait(0.05f);
		Assert.Equal("scene: ExpTutorialScene", lastScene());
		Assert.False(Play.active("goProButton"));
		Play.errorsFree();
	}

	// Job 16: a successful purchase hides the pro offers (menu, result screen, exp tutorial); prices
	// are stored; the last-chance countdown pauses, resumes and resets; Pro is never granted.
	[Fact]
	public void storeHooksHideProOffersWithoutGrantingPro() {
		Play.start();
		Driver.Step();
		Driver.Gui("reset");
		StartMenuScript menu = Play.find("StartMenu").GetComponent<StartMenuScript>();
		menu.returnFromItunes(false);
		Assert.True(Play.active("proButton"));
		menu.returnFromItunes(true);
		Assert.False(Play.active("proButton"));
		RetrievePriceInfo prices = Play.find("priceInfo").GetComponent<RetrievePriceInfo>();
		prices.setEnergy1Price("1"); prices.setEnergy2Price("2"); prices.setEnergy3Price("3"); prices.setEnergy4Price("4"); prices.setProPrice("P");
		Assert.Equal("1234P", string.Concat(System.Array.ConvertAll(
			new[] { "Energy1Price", "Energy2Price", "Energy3Price", "Energy4Price", "ProPrice" }, PlayerPrefs.GetString)));

		// A run that dies past stage 3 offers the last chance; its countdown pauses, resumes, resets.
		Driver.Wait(3);
		Driver.Click("playButton");
		Driver.Wait(6.2f);
		for (int i = 0; i < 3; i++) Play.gm.next();
		for (int i = 0; i < 60 * 10 && !Play.active("lastChanceMenu"); i++) Driver.Step();
		LastChanceCountdown count = Play.find("LastCountDown").GetComponent<LastChanceCountdown>();
		System.Func<float, string> after = t => { Driver.Wait(t); return Play.text("LastCountDown") + " "; };
		string shown = after(0) + after(2.1f);
		count.pauseCountDown();
		shown += after(2);
		count.resumeCountDown();
		shown += after(1.1f);
		count.resetCountDown();
		count.resumeCountDown();
		Assert.Equal("10 8 8 7 0 ", shown + after(1.5f));
		Assert.True(Play.active("lastChanceMenu"));

		// The result screen's pro offer hides on a successful purchase only.
		Driver.Click("refuseLastChance");
		ResultScreenScript result = Play.find("resultScreen").GetComponent<ResultScreenScript>();
		result.unlockProObject.SetActive(true);
		result.returnFromItunes(false);
		Assert.True(result.unlockProObject.activeSelf);
		result.returnFromItunes(true);
		Assert.False(result.unlockProObject.activeSelf);

		// The exp tutorial's pro button hides and the game goes on.
		waitForRetry();
		PlayerPrefs.SetInt("ExpTutorial", 7);
		Driver.Click("retryButton");
		Driver.Wait(0.05f);
		Assert.True(Play.active("goProButton"));
		Play.find("ExpTutorial").GetComponent<TutorialExpTouchScript>().returnFromItunes(true);
		Assert.False(Play.active("goProButton"));
		Driver.Step();
		Assert.Equal("scene: GameScene", lastScene());
		Assert.NotEqual(7, pref("Pro"));
		Play.errorsFree();
	}

	// Job 17: the menu's debug buttons; a debug run tops energy up, never dies, opens the powers
	// menu with p / o and shows the debug panel, whose buttons and labels act.
	[Fact]
	public void debugToolsInMenuAndRun() {
		Play.start(("lv", 4), ("Letters", 3), ("Tutorial", 3), ("DEBUGMODE_GM", 7));
		Driver.Step();
		Assert.Equal(0, pref("DEBUGMODE_GM"));
		Driver.Gui("reset");
		Assert.Equal((1, 0, 77, 0, 6), (pref("lv"), pref("Letters"), pref("Energy"), pref("Tutorial"), pref("ExpTutorial")));
		Assert.True(Play.active("proButton"));
		Driver.Gui("skip tutorial");
		Driver.Gui("extreme");
		Assert.Equal((7, 7), (pref("Tutorial"), pref("Letters")));
		Driver.Step();
		Assert.Equal(2, Driver.Events.FindAll(e => e == "scene: StartScene").Count);
		Assert.True(Play.active("extremeButton"));
		debugRun("hyperButton");
		Assert.Equal("", Play.text("countDown"));
		Assert.Equal((133, "133"), (pref("Energy"), Play.text("energy")));
		Assert.True(Play.active("debugGameObject"));

		// Init: tunnel particles, then a tunnel.
		Driver.Gui("Init");
		Assert.True(Play.active("tunnelParticles"));
		Driver.Wait(2.1f);
		Assert.True(Play.active("HexaTunnel(Clone)"));

		// Camera: perspective move, reset, sway and its return.
		Driver.Gui("pCam");
		Driver.Wait(1);
		Assert.InRange(cam.localPosition.z, 1.5f, 2.5f);
		Driver.Gui("reset");
		Assert.Equal((Vector3.zero, new Vector3(21, 60, -20)), (cam.localPosition, at("MainCamera")));
		Quaternion start = Quaternion.Euler(48, 180, 0), r = cam.rotation;
		Driver.Gui("moveC");
		Driver.Wait(1);
		Assert.True(angle(cam.rotation, r) > 1);
		Driver.Gui("stopC");
		float away = angle(cam.rotation, start);
		Driver.Wait(1);
		Assert.True(angle(cam.rotation, start) < away / 2);

		// The panel's labels (camera speed, anti-aliasing, stage) and the buttons that change them.
		Assert.Contains("stage: 1", Driver.GuiLabels);
		Assert.Equal("7", labelBefore("a: 2"));
		Driver.Gui("antiAl");
		Driver.Step();
		Assert.Contains("a: 4", Driver.GuiLabels);
		Driver.Gui("speed++");
		Driver.Wait(1.1f);
		Assert.Equal("8", labelBefore("a: "));
		Driver.Gui("stageUp");
		Driver.Step();
		Assert.Contains("stage: 2", Driver.GuiLabels);

		// Scenery toggles; chaos particles only show with music, so its flag is read.
		Driver.Gui("Lights");
		bool lights = Play.active("lightParticles");
		Driver.Gui("Lights");
		Assert.Equal((true, false), (lights, Play.active("lightParticles")));
		Driver.Gui("Chaos");
		Assert.True((bool)typeof(SpawnManager).GetField("chaosParticleEffectOn", System.Reflection.BindingFlags.NonPublic |
			System.Reflection.BindingFlags.Instance).GetValue(Play.find("SpawnManager").GetComponent<SpawnManager>()));
		Driver.Gui("Laser");
		bool laser = Play.active("laser");
		Driver.Gui("Laser");
		Driver.Wait(1.2f);
		Assert.Equal((true, false), (laser, Play.active("laser")));
		Camera view = cam.GetComponent<Camera>();
		Driver.Gui("toWhite");
		Driver.Wait(2.3f);
		Assert.Equal(Color.white, view.backgroundColor);
		Driver.Gui("toBlack");
		Driver.Wait(2.3f);
		Assert.NotEqual(Color.white, view.backgroundColor);

		// The maze explodes and the cube respawns in the next one; then physics off for the walls.
		Driver.Gui("eXplode");
		Driver.Wait(2);
		Assert.Equal(1, Play.cell().maze);
		Driver.Gui("rmPhys");
		Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("maze"), g => g.rigidbody != null || g.collider != null);

		// p / o open and close the powers menu with its slow motion; standing still never dies.
		Driver.Key("p");
		Driver.Wait(0.2f);
		Assert.True(Play.active("powersMenu") && Time.timeScale < 0.5f);
		Driver.Key("o");
		Assert.Equal((false, 1f), (Play.active("powersMenu"), Time.timeScale));
		Driver.Wait(10);
		Assert.False(Play.active("DeathTrigger(Clone)") || Play.active("lastChanceMenu"));
		Assert.Equal(0f, Play.find("resultScreen").GetComponent<UIPanel>().alpha);
		Play.errorsFree();
	}

	// Job 18 (tutorial): the panels' hand and circle scripts animate; the maze's power-ups bob.
	[Fact]
	public void tutorialComponentsAct() {
		Play.start();
		Driver.Wait(3);
		Driver.Click("tutorialButton");
		Driver.Wait(3.8f);
		Transform hand = Play.find("hand").transform, shown = Play.find("tutorialCube").transform, circle = Play.find("circle").transform;
		Vector3 h = hand.localPosition, c = shown.localPosition;
		Transform pUp = System.Array.Find(GameObject.FindGameObjectsWithTag("PowerUp"), g => g.transform.position.y < 100).transform;
		float y = pUp.position.y;
		Driver.Wait(2.6f);
		Assert.StartsWith("Flick", Play.text("tutorialText"));
		Assert.True(circle.GetComponent<SpriteRenderer>().enabled);
		Assert.InRange(circle.localScale.x, 0.55f, 0.95f);
		Assert.NotEqual(y, pUp.position.y);
		Driver.Wait(0.6f);
		Assert.False(circle.GetComponent<SpriteRenderer>().enabled);
		Assert.NotEqual(h, hand.localPosition);
		// The hand's flick up moves the shown cube to its first stop (this needs the "UI Root" scaled
		// to pixels as NGUI's UIRoot does; unscaled, the hand rises 0.5 units a second).
		Driver.Wait(1.5f);
		Assert.NotEqual(c, shown.localPosition);

		// The powers menu panel grows its image; the powers use panel's hand slides, its circle pulses.
		Driver.Click("continueMovements");
		Play.goTo((1, Play.maze(1).getStartCell().X, 0));
		Driver.Wait(1.1f);
		Driver.Click("continuePups");
		Driver.Wait(1.6f);
		Assert.InRange(Play.find("powersMenuImage").transform.localScale.x, 0.1f, 1f);
		Driver.Wait(0.5f);
		Driver.Click("continuePowersMenu");
		Driver.Wait(0.2f);
		hand = Play.find("hand").transform;
		circle = hand.Find("circle");
		h = hand.position;
		float pulse = circle.localScale.x;
		Driver.Wait(0.2f);
		Assert.True(hand.position.x < h.x);
		Assert.NotEqual(pulse, circle.localScale.x);
		Play.errorsFree();
	}

	// Job 18 (in a run): effects remove themselves, and the energy icon, UI camera, fps label, arrows,
	// route line, floating label, scenery and cameras act.
	[Fact]
	public void runComponentsAct() {
		Play.start(("lv", 1), ("Tutorial", 7), ("Letters", 7));
		Driver.Step();
		Driver.Gui("DEBUG");
		Driver.Wait(3);
		Driver.Click("hyperButton");
		Driver.Wait(1.8f);
		Assert.True(Play.active("ExplodeEffect(Clone)"));
		Assert.False(Play.active("normalParticles"));
		Transform spun = Play.find("SpawnedCube(Clone)").transform;
		Quaternion spin = spun.rotation;
		Driver.Wait(3.5f);
		Assert.False(Play.active("ExplodeEffect(Clone)"));
		Assert.True(Play.active("normalParticles"));
		Assert.Equal("UI", Play.find("normalParticles").GetComponent<Renderer>().sortingLayerName);
		Assert.True(angle(spin, spun.rotation) > 10);
		Assert.NotEqual(new Rect(0, 0, 1, 1), Play.find("uiCamera").GetComponent<Camera>().rect);
		Assert.Contains("60 fps (16.7 ms)", Driver.GuiLabels);
		Transform arrow = null;
		foreach (string d in new[] { "up", "down", "left", "right" })
			if (Play.cube.Find("directions/" + d).gameObject.activeSelf) arrow = Play.cube.Find("directions/" + d);
		float scale = arrow.localScale.x;
		Driver.Step();
		Assert.NotEqual(scale, arrow.localScale.x);

		// z sends the route particles along the path.
		Vector3 pool = at("rParticles");
		Driver.Key("z");
		Vector3 r = at("rParticles");
		Driver.Step();
		Assert.NotEqual(pool, r);
		Assert.NotEqual(r, at("rParticles"));

		// A pickup shows a floating label that follows its point and then goes.
		GameObject first = null;
		foreach (string tag in new[] { "PowerUp", "Enemy" })
			foreach (GameObject g in GameObject.FindGameObjectsWithTag(tag))
				if (g.transform.position.y < 100 && (first == null || g.transform.position.z > first.transform.position.z)) first = g;
		Vector3 p = first.transform.position;
		int n = (int)System.Math.Floor((-p.z + 1) / 36);
		Play.goTo((n, (int)System.Math.Round(p.x / 6), (int)System.Math.Round((-p.z - 36 * n) / 6)));
		Transform label = Play.find("pLabel").transform;
		Vector3 l = label.position;
		Driver.Step();
		Assert.NotEqual(l, label.position);
		Driver.Wait(1.2f);
		Assert.False(Play.active("pLabel"));

		// In a debug EXTREME run the laser spins and pulses, the first tunnel flies, the camera sways,
		// and stage 5 pulls the extreme camera back.
		Driver.Click("pauseButton");
		Driver.Click("quitButton");
		Driver.Wait(2.2f);
		debugRun("extremeButton");
		// stopC glides the camera back to its start rotation, also from above its pitch.
		Quaternion home = Quaternion.Euler(48, 180, 0);
		cam.rotation = Quaternion.Euler(55, 185, 0);
		Driver.Gui("stopC");
		Assert.True(angle(home, cam.rotation) > 3);
		Driver.Wait(5);
		Assert.True(angle(home, cam.rotation) < 0.5f);
		Quaternion sway = cam.rotation;
		Driver.Gui("moveC");
		Driver.Wait(2);
		Assert.True(angle(sway, cam.rotation) > 1);
		Driver.Gui("Laser");
		Transform laser = Play.find("laser").transform;
		LineRenderer line = laser.GetComponent<LineRenderer>();
		Quaternion turn = laser.rotation;
		float width = line.startWidth;
		Driver.Wait(0.1f);
		Assert.True(angle(turn, laser.rotation) > 5);
		Assert.NotEqual(width, line.startWidth);
		float z = at("SquareTunnel(Clone)").z;
		Driver.Step();
		Assert.True(at("SquareTunnel(Clone)").z > z);
		for (int i = 0; i < 4; i++) Driver.Gui("stageUp");
		z = cam.localPosition.z;
		Driver.Wait(1);
		Assert.InRange(cam.localPosition.z - z, 20f, 40f);
		Play.errorsFree();
	}
}
