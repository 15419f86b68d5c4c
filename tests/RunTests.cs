using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 5-10 of JOBS.md (a run, moving, mazes, pickups, powers, EXTREME) and the rules under them.
public class RunTests {
	// Menu to a run of that mode (0 MINIMAL, 1 HYPER, 2 EXTREME), these prefs over the defaults, the
	// seed set as the mode is tapped; debug presses the menu's DEBUG button first. Returns as
	// GameScene starts. Rule tests pass fast > 1: the game clock runs that much faster until toPlay.
	static void go(int mode, int seed = 0, bool debug = false, float fast = 1, params (string key, int value)[] prefs) {
		var all = new List<(string, int)> { ("lv", 1), ("Tutorial", 7), ("unlockMinimal", 7), ("Letters", 7) };
		all.AddRange(prefs);
		Play.start(all.ToArray());
		Time.timeScale = fast;
		if (debug) Driver.Gui("DEBUG");
		UIPanel black = Play.find("BlackScreen").GetComponent<UIPanel>();
		Driver.Wait(3 / fast);
		for (int i = 0; i < 60 && black.alpha != 0; i++) Driver.Step();
		Random.seed = seed;
		Assert.True(Driver.Click(mode == 0 ? "minimalButton" : mode == 2 ? "extremeButton" : "hyperButton"));
		for (int i = 0; i < 600 && !Driver.Events.Contains("scene: GameScene"); i++) Driver.Step();
		Driver.Step();
	}

	// Steps until play begins and the cube takes keys (its arrows show); the clock back to normal.
	static void toPlay() {
		for (int i = 0; i < 900 && !Play.stopped(); i++) Driver.Step();
		Time.timeScale = 1;
	}

	static readonly string[] arrowNames = { "up", "right", "down", "left" };

	// The cube's arrows that show, and the open sides of a cell, in the same words.
	static string arrows() {
		string s = "";
		foreach (string a in arrowNames) if (Play.cube.Find("directions/" + a).gameObject.activeSelf) s += a + " ";
		return s;
	}
	static string open(aCell c) {
		string s = "";
		for (int i = 0; i < 4; i++) if (c.walls[i]) s += arrowNames[i] + " ";
		return s;
	}
	static int sides(aCell c) { return open(c).Split(' ').Length - 1; }

	// Steps until the cube stops (at most 3 s); returns the cells it passed.
	static List<(int, int, int)> runToStop() {
		var seen = new List<(int, int, int)>();
		Driver.Step();
		for (int i = 0; i < 180 && !Play.stopped(); i++) {
			Driver.Step();
			if (!seen.Contains(Play.cell())) seen.Add(Play.cell());
		}
		return seen;
	}

	// The floating "+ N" / "-1" labels' texts.
	static List<string> labels() {
		var l = new List<string>();
		foreach (LabelScript p in Object.FindObjectsOfType(typeof(LabelScript))) l.Add(p.GetComponent<UILabel>().text);
		return l;
	}
	static aCell at((int maze, int x, int y) c) { return Play.maze(c.maze).cellArray[c.x, c.y]; }
	static int energy() { return int.Parse(Play.text("energy")); }
	static float speed() { return Play.find("MazeManager").GetComponent<MazeManager>().getCameraCurrentSpeed(); }

	// Job 5: GET READY, 3-2-1, ten chained mazes, the camera pushing on, the timer and stage 2.
	[Fact]
	public void runCountsDownThenPlaysThroughStages() {
		go(1);
		Driver.Wait(0.5f);
		Assert.Equal("GET READY\n", Play.text("countDown"));
		foreach (string s in new[] { "3", "2", "1", "" }) {
			Driver.Wait(1);
			Assert.Equal(s, Play.text("countDown"));
		}
		for (int n = 0; n < 10; n++) {
			Assert.Equal(8 * 6, Play.maze(n).cellArray.Length);
			Assert.Equal(-36 * n, Play.maze(n).transform.position.z);
		}
		Transform cam = Play.find("MainCamera").transform;
		float z = cam.position.z;
		Driver.Wait(1);
		Assert.Equal(7, z - cam.position.z, 0.1);
		for (int i = 0; i < 3; i++) Play.goTo(Play.nextMazeStart());
		for (int i = 0; i < 600 && Play.gm.getStage() == 1; i++) Driver.Step();
		// HYPER stage 2 after 10 s: the next music loop, the stage label, tunnel particles, speed 8
		Assert.Equal(10, Play.gm.getPlayTime(), 0.05);
		Assert.StartsWith("00:10:0", Play.text("playTime"));
		Assert.Equal(1, MusicManager.instance.currentPlayingLoop);
		Assert.True(Play.find("nextStage").GetComponent<UILabel>().enabled);
		Assert.True(Play.active("tunnelParticles"));
		Driver.Wait(1);
		Assert.Equal(8, speed(), 0.05);
		Play.errorsFree();
	}

	// Job 6: an inverted arrow runs the cube through a corridor and a bend to a junction, showing
	// arrows for its open sides; entering maze 3 regenerates the oldest slot as maze 10.
	[Fact]
	public void arrowsRunTheCubeToStopsAndIntoNewMazes() {
		go(1, 4);
		toPlay();
		Assert.Equal((0, 4, 0), Play.cell());
		Assert.Equal("right left ", arrows());
		Driver.Key("left");
		var seen = runToStop();
		Assert.Equal(new[] { (0, 4, 0), (0, 5, 0), (0, 6, 0), (0, 7, 0), (0, 7, 1) }, seen);
		Assert.Equal("up down left ", arrows());
		for (int i = 0; i < 3; i++) Play.goTo(Play.nextMazeStart());
		// Back north through the door and in again: only the first entry generates a maze.
		var door = Play.cell();
		for (int i = 0; i < 5; i++) {
			Driver.Key("down");
			runToStop();
			Assert.Equal(2, Play.cell().maze);
			Play.goTo(door);
		}
		Assert.Equal(10, Play.maze(0).mazeNumber);
		Assert.Equal(-360, Play.maze(0).transform.position.z);
		Assert.Equal(1, Play.maze(1).mazeNumber);
		Play.goTo(Play.nextMazeStart());
		Assert.Equal(11, Play.maze(1).mazeNumber);
		Play.errorsFree();
	}

	// The way from the start door to the end door, once the maze is found perfect: both sides of
	// each wall agree, the border is shut but for the doors, 47 passages reach all 48 cells.
	static List<aCell> route(MyMaze m, bool first) {
		aCell[,] a = m.cellArray;
		int passages = 0;
		var back = new Dictionary<aCell, aCell> { [m.getStartCell()] = null };
		var queue = new Queue<aCell>(back.Keys);
		foreach (aCell c in a) {
			Assert.Equal(c.walls[1], c.X < 7 && a[c.X + 1, c.Y].walls[3]);
			Assert.Equal(c.walls[2], c.Y < 5 ? a[c.X, c.Y + 1].walls[0] : c == m.getEndCell());
			Assert.Equal(c.walls[3], c.X > 0 && a[c.X - 1, c.Y].walls[1]);
			Assert.Equal(c.walls[0], c.Y > 0 ? a[c.X, c.Y - 1].walls[2] : c == m.getStartCell() && !first);
			if (c.walls[1]) passages++;
			if (c.walls[2] && c.Y < 5) passages++;
		}
		Assert.Equal(47, passages);
		while (queue.Count > 0) {
			aCell c = queue.Dequeue();
			for (int i = 0; i < 4; i++) {
				int x = c.X + (i == 1 ? 1 : i == 3 ? -1 : 0), y = c.Y + (i == 2 ? 1 : i == 0 ? -1 : 0);
				if (!c.walls[i] || y < 0 || y > 5 || back.ContainsKey(a[x, y])) continue;
				back[a[x, y]] = c;
				queue.Enqueue(a[x, y]);
			}
		}
		Assert.Equal(48, back.Count);
		var path = new List<aCell>();
		for (aCell c = m.getEndCell(); c != null; c = back[c]) path.Add(c);
		return path;
	}

	// Job 7: the ten first mazes are perfect, their routes at most 25 steps and marked, the doors
	// chain, and the pickups lie off the route, none in the first two mazes.
	[Fact]
	public void mazesArePerfectShortAndChained() {
		go(1);
		Driver.Wait(0.5f);
		for (int n = 0; n < 10; n++) {
			MyMaze m = Play.maze(n);
			Assert.Equal(n == 0 ? 4 : Play.maze(n - 1).getEndCell().X, m.getStartCell().X);
			var path = route(m, n == 0);
			Assert.InRange(path.Count - 1, 1, 25);
			int pickups = 0;
			foreach (aCell c in m.cellArray) {
				Assert.Equal(path.Contains(c), c.isRightWay);
				if (c.hasPowerUp || c.hasEnemy) {
					pickups++;
					Assert.False(c.isRightWay);
				}
			}
			if (n < 2) Assert.Equal(0, pickups);
		}
	}

	// Job 8: a power-up gives 1 + lv/2 energy with a "+ N" label, an enemy takes 1 with hit
	// particles, and the HYPER letter adds to Letters, shown on the menu afterwards. A letter not
	// placed before a retry waits for a maze generated during the retried run.
	[Fact]
	public void pickupsChangeEnergyAndCollectALetter() {
		go(1, 1, false, 1, ("Letters", 5));
		toPlay();
		Transform letter = Play.find("Letter(Clone)").transform;
		for (int i = 0; i < 600 && shown("resultScreen") != 1; i++) Driver.Step();
		Driver.Wait(2.1f);
		Driver.Key("space");
		toPlay();
		Assert.Equal(999, letter.position.x);
		for (int i = 0; i < 3; i++) Play.goTo(Play.nextMazeStart());
		Assert.Equal(10, (int)(-letter.position.z / 36));
		go(1, 31, false, 1, ("lv", 4), ("Letters", 5));
		toPlay();
		Assert.Equal(33, energy());
		// from the junction below, north past the enemy to the power-up
		Play.goTo((2, 0, 4));
		Driver.Key("down");
		for (int i = 0; i < 60 && energy() == 33; i++) Driver.Step();
		Assert.Equal(32, energy());
		Assert.True(Play.find("hitEffect").GetComponent<ParticleSystem>().enableEmission);
		runToStop();
		Assert.Equal((2, 3, 1), Play.cell());
		Assert.Equal(35, energy());
		Assert.Contains("+ 3", labels());
		Assert.True(at((4, 6, 2)).hasPowerUp);
		Assert.Equal(new Vector3(36, 0, -156), Play.find("Letter(Clone)").transform.position);
		Play.goTo((4, 6, 2));
		Assert.Equal(6, PlayerPrefs.GetInt("Letters"));
		Driver.Click("pauseButton");
		Driver.Click("quitButton");
		Driver.Wait(3);
		Assert.Equal("EXTREM ", Play.text("collectedLetters"));
		Play.errorsFree();
	}

	// Job 9: c drives the route to the end of the maze after next (15), x explodes the maze and
	// respawns the cube in the next one (7), z shows the route through the next two mazes (3);
	// short of energy the icon flashes red and nothing happens. The powers menu slows time.
	[Fact]
	public void powersCostEnergyAndAct() {
		go(1, 78);
		toPlay();
		Driver.Key("c");
		Assert.Equal(18, energy());
		for (int i = 0; i < 900 && !Play.stopped(); i++) Driver.Step();
		Assert.Equal((2, Play.maze(2).getEndCell().X, 5), Play.cell());
		Driver.Key("x");
		Assert.Equal(11, energy());
		Driver.Wait(1.8f);
		Assert.Equal((3, 5), (Play.cell().maze, Play.cell().y));
		Assert.True(at(Play.cell()).isRightWay);
		Assert.Equal(open(at(Play.cell())), arrows());
		Transform line = Play.find("rParticles").transform;
		Driver.Key("z");
		Assert.Equal(8, energy());
		Assert.True(line.GetComponent<ParticleSystem>().enableEmission);
		var passed = new List<Vector3>();
		for (int i = 0; i < 600 && line.position.x < 1000; i++, Driver.Step()) passed.Add(line.position);
		Assert.InRange(Vector3.Distance(Play.cube.position, passed[0]), 0.1f, 5f);
		Assert.Contains(Play.maze(5).getEndCell().realWorldPosition, passed);
		var before = Play.cell();
		Driver.Key("c");
		Assert.Equal(8, energy());
		Assert.True(Play.active("redParticles"));
		Driver.Wait(0.3f);
		Assert.Equal(before, Play.cell());
		Play.gm.showPowersMenu();
		Driver.Wait(0.2f);
		Assert.True(Play.active("powersMenu"));
		Assert.InRange(Time.timeScale, 0f, 0.2f);
		Play.gm.hidePowersMenu();
		Assert.False(Play.active("powersMenu"));
		Assert.Equal(1f, Time.timeScale);
		Play.errorsFree();
	}

	// Waits for a missile aimed (at a route cell) near a cell ahead where the cube stops, drives
	// there, acts, and waits for the landing.
	static void meetMissile(System.Action onArrival) {
		var seen = new List<Vector3>();
		for (int i = 0; i < 900; i++, Driver.Step())
			foreach (ParticleSystem p in Object.FindObjectsOfType(typeof(ParticleSystem))) {
				Vector3 t = p.transform.position;
				if (p.name != "MissileTarget(Clone)" || t.x > 1000 || seen.Contains(t)) continue;
				seen.Add(t);
				int z = (int)-t.z, n = z / 36;
				Assert.True(at((n, (int)t.x / 6, z / 6 - 6 * n)).isRightWay);
				if (n >= Play.cell().maze) foreach (aCell c in Play.maze(n).cellArray)
					if (sides(c) != 2 && Vector3.Distance(c.realWorldPosition, t) < 12) {
						Play.goTo((n, c.X, c.Y));
						onArrival();
						while (p.transform.position == t) Driver.Step();
						Driver.Step();
						return;
					}
			}
		Assert.Fail("no missile to meet");
	}
	static float shown(string name) { return Play.find(name).GetComponent<UIPanel>().alpha; }

	// Job 10: in EXTREME (debug: no death trigger) z raises a shield (3) that absorbs a missile
	// landing by the cube; the next missile landing by it ends the run.
	[Fact]
	public void extremeShieldAbsorbsOneMissileThenAMissileKills() {
		go(2, 0, true);
		toPlay();
		Renderer shield = Play.find("Shield(Clone)").GetComponent<Renderer>();
		meetMissile(() => {
			Driver.Key("z");
			Assert.Equal(130, energy());
			Assert.True(shield.enabled);
		});
		Assert.False(shield.enabled);
		Assert.Equal(0, shown("resultScreen"));
		meetMissile(() => { });
		Assert.Equal(1, shown("resultScreen"));
		Play.errorsFree();
	}

	// Job 10, on: c gives bullet time (15), game timers at half rate; the shield blinks away after
	// 6 s; the extreme camera pulls back at stage 5 and barrel-rolls at stage 8 (debug stageUp).
	[Fact]
	public void extremeBulletTimeShieldTimeoutAndCamera() {
		go(2, 0, true);
		toPlay();
		Transform cam = Play.find("cam").transform;
		Renderer shield = Play.find("Shield(Clone)").GetComponent<Renderer>();
		Driver.Key("z");
		float t0 = Time.time;
		for (int i = 0; i < 4; i++) Driver.Gui("stageUp");
		Assert.Equal(5, Play.gm.getStage());
		Driver.Wait(2);
		Assert.Equal(70, cam.localPosition.z, 0.5);
		for (int i = 0; i < 3; i++) Driver.Gui("stageUp");
		bool rolled = false;
		while (Time.time < t0 + 5.5f) {
			Driver.Step();
			rolled |= cam.localEulerAngles.z > 110 && cam.localEulerAngles.z < 250;
		}
		Assert.True(rolled);
		Assert.True(shield.enabled);
		int blinks = 0;
		for (bool was = true; Time.time < t0 + 7.3f; was = shield.enabled) {
			Driver.Step();
			if (shield.enabled != was) blinks++;
		}
		Assert.InRange(blinks, 5, 11);
		Assert.False(shield.enabled);
		Driver.Key("c");
		Assert.Equal(115, energy());
		float t = Play.gm.getPlayTime();
		Driver.Wait(1);
		Assert.Equal(0.5, Play.gm.getPlayTime() - t, 0.05);
		Driver.Wait(4.1f);
		t = Play.gm.getPlayTime();
		Driver.Wait(1);
		Assert.Equal(1, Play.gm.getPlayTime() - t, 0.05);
		Assert.Equal(0, shown("resultScreen"));
		// A missile ends the run; the retry starts with the camera still until stage 5 again.
		meetMissile(() => { });
		Driver.Click("refuseLastChance");
		Driver.Wait(2.1f);
		Driver.Key("space");
		toPlay();
		Quaternion still = cam.rotation;
		Driver.Wait(2);
		Assert.Equal(still, cam.rotation);
		for (int i = 0; i < 4; i++) Driver.Gui("stageUp");
		Driver.Wait(2);
		Assert.Equal(70, cam.localPosition.z, 0.5);
		Play.errorsFree();
	}

	[Theory]
	[InlineData(0f, "00:00:00")]
	[InlineData(0.07f, "00:00:07")]
	[InlineData(59.99f, "00:59:99")]
	[InlineData(125.37f, "02:05:37")]
	[InlineData(3600.5f, "60:00:50")]
	public void formatTimeGivesMinutesSecondsHundredths(float time, string shown) {
		Assert.Equal(shown, GameManagerScript.formatTime(time));
	}

	// Arrows in MINIMAL are not inverted, in EXTREME they are; the cube runs through every
	// corridor and bend and stops at the next junction or dead end, showing its open sides.
	[Theory]
	[InlineData(0, "down", 4, 5)]
	[InlineData(0, "left", 0, 0)]
	[InlineData(2, "up", 4, 5)]
	public void arrowsRunToTheNextStopInvertedButInMinimal(int mode, string key, int x, int y) {
		go(mode, 5, true, 10);
		toPlay();
		Driver.Key(key);
		var seen = runToStop();
		Assert.Equal((0, x, y), Play.cell());
		Assert.Equal(open(at(Play.cell())), arrows());
		Assert.True(seen.Count > 5);
		seen.Remove(Play.cell());
		foreach (var c in seen) Assert.Equal(2, sides(at(c)));
	}

	// A run stops on a power-up even in a corridor, and runs north through a start door back
	// into the previous maze.
	[Fact]
	public void runsStopOnPowerUpsAndTurnBackIntoThePreviousMaze() {
		go(1, 4, true, 10);
		toPlay();
		Play.goTo((1, 5, 2));
		Driver.Key("down");
		var seen = runToStop();
		Assert.Contains((1, 4, 0), seen);
		Assert.Equal((0, 4, 5), Play.cell());
		Play.goTo((2, 5, 5));
		int e = energy();
		Driver.Key("down");
		runToStop();
		Assert.Equal((2, 3, 4), Play.cell());
		Assert.Equal(e + 1, energy());
		Play.errorsFree();
	}

	// Pickups by maze number, over several seeds: none in the first mazes, at most one each up to
	// maze 15, then always a power-up, and from maze 21 one or two enemies; routes stay short.
	[Theory]
	[InlineData(1, 0, 0, 0, 0)]
	[InlineData(6, 0, 1, 0, 1)]
	[InlineData(13, 0, 1, 0, 1)]
	[InlineData(18, 1, 1, 0, 2)]
	[InlineData(25, 1, 1, 1, 2)]
	public void generatorPlacesMorePickupsInLaterMazes(int number, int minPu, int maxPu, int minEn, int maxEn) {
		go(1, 0, false, 10);
		MyMaze m = Play.maze(1);
		MazeManager mm = Play.find("MazeManager").GetComponent<MazeManager>();
		int pus = 0, enemies = 0;
		for (int seed = 0; seed < 12; seed++) {
			Random.seed = seed;
			m.Generate(8, 6, 2, 5, number, mm);
			for (int i = 0; i < 60 && !m.getEndCell().walls[2]; i++) Driver.Step();
			Assert.InRange(route(m, false).Count - 1, 1, 25);
			int pu = 0, en = 0;
			foreach (aCell c in m.cellArray) {
				if (c.hasPowerUp) pu++;
				if (c.hasEnemy) en++;
				if (c.hasPowerUp || c.hasEnemy) Assert.False(c.isRightWay);
			}
			Assert.InRange(pu, minPu, maxPu);
			Assert.InRange(en, minEn, maxEn);
			pus += pu;
			enemies += en;
		}
		Assert.Equal(maxPu > 0, pus > 0);
		Assert.Equal(maxEn > 0, enemies > 0);
	}

	// A power-up gives 1 + lv/2 + 0, 1, 2 or 3 from stages 3, 7 and 11, shown as "+ N".
	[Theory]
	[InlineData(1, 2, 1)]
	[InlineData(5, 3, 4)]
	[InlineData(3, 6, 3)]
	[InlineData(6, 7, 6)]
	[InlineData(2, 11, 5)]
	public void powerUpGainGrowsWithLevelAndStage(int lv, int stage, int gain) {
		go(1, 0, false, 10, ("lv", lv));
		while (Play.gm.getStage() < stage) Play.gm.next();
		Play.gm.playerGetsPowerUp(Play.cube.position);
		Driver.Step();
		Assert.Equal(33 + gain, energy());
		Assert.Contains("+ " + gain, labels());
	}

	// An enemy takes 1 energy, never going below 0, and shows "-1".
	[Fact]
	public void enemyHitsNeverTakeEnergyBelowZero() {
		go(1, 0, false, 10);
		Play.gm.setEnergy(1);
		Play.gm.playerIsHitByEnemy(Play.cube.position);
		Play.gm.playerIsHitByEnemy(Play.cube.position);
		Driver.Step();
		Assert.Equal(0, energy());
		Assert.Equal(new[] { "-1", "-1" }, labels());
	}

	// Each power needs its whole cost: one short, the icon flashes red for a second and the
	// energy stays; with exactly the cost it acts and leaves 0.
	[Fact]
	public void powersNeedTheirWholeCost() {
		go(1, 0, true, 10);
		toPlay();
		foreach (var (key, cost) in new[] { ("z", 3), ("x", 7), ("c", 15) }) {
			Play.gm.setEnergy(cost - 1);
			Driver.Key(key);
			Assert.Equal(cost - 1, energy());
			Assert.True(Play.active("redParticles"));
			Driver.Wait(1.05f);
			Assert.False(Play.active("redParticles"));
			Play.gm.setEnergy(cost);
			Driver.Key(key);
			Assert.Equal(0, energy());
			Assert.False(Play.active("redParticles"));
			Driver.Wait(1.8f);
		}
		Play.errorsFree();
	}

	// Stage changes per mode (seconds since the last one) and the camera speed settled at in each
	// stage, eased one unit a second toward the target. Debug (no death trigger), clock at 10x.
	[Theory]
	[InlineData(1, new[] { 10f, 15.1f, 7.5f }, new[] { 7f, 8, 9, 10 })]
	[InlineData(0, new[] { 16f, 16, 16, 16, 16 }, new[] { 9f, 10, 11, 12, 13, 13 })]
	[InlineData(2, new[] { 10f, 8, 8, 8 }, new[] { 12f, 13, 14, 14, 11 })]
	public void stagesFollowTheModesScheduleAndSpeedSteps(int mode, float[] gap, float[] settled) {
		go(mode, 2, true, 10);
		toPlay();
		Time.timeScale = 10;
		float last = 0;
		for (int k = 0; k < gap.Length; k++) {
			float before = speed();
			for (int i = 0; i < 200 && Play.gm.getStage() == k + 1; i++) {
				before = speed();
				Driver.Step();
			}
			Assert.Equal(k + 2, Play.gm.getStage());
			Assert.Equal(gap[k], Play.gm.getPlayTime() - last, 0.25);
			Assert.Equal(settled[k], before, 0.01);
			last = Play.gm.getPlayTime();
			// 4/6 s after the change the speed has moved that much toward the new target
			float d = settled[k + 1] - settled[k];
			Driver.Wait(0.05f);
			Assert.Equal(settled[k] + Mathf.Clamp(d, -0.67f, 0.67f), speed(), 0.1);
		}
		Driver.Wait(0.5f);
		Assert.Equal(settled[gap.Length], speed(), 0.01);
		Assert.Equal(0, shown("resultScreen"));
	}
}
