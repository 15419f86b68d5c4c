using System;
using UnityEngine;
using Xunit;

// Jobs 11-14: death and results, last chance, pause, tutorial; then the rules they rest on.
public class EndTests {
	static UIPanel results { get { return Play.find("resultScreen").GetComponent<UIPanel>(); } }
	static Transform camera { get { return Play.find("MainCamera").transform; } }

	// Steps until the condition holds, at most that many seconds; false if it never did.
	static bool until(Func<bool> done, float seconds) {
		for (int i = 0; i < seconds * 60 && !done(); i++) Driver.Step();
		return done();
	}

	// The music's sources: the loops and the rhythm track.
	static AudioSource[] music { get { return Play.find("MusicManager").GetComponentsInChildren<AudioSource>(); } }

	// Menu to a HYPER GameScene just loaded, with that energy saved after the menu's own reset to 33.
	static void hyper(int energy) {
		Play.start(("lv", 1), ("Tutorial", 7), ("mode", 1));
		Driver.Wait(3);
		PlayerPrefs.SetInt("Energy", energy);
		Driver.Click("hyperButton");
		Driver.Wait(2);
		Assert.Contains("scene: GameScene", Driver.Events);
	}

	// HYPER play past the given number of mazes, then standing still until the cube is caught.
	static void dieAfter(int energy, int mazes) {
		hyper(energy);
		Driver.Wait(4.5f);
		for (int i = 0; i < mazes; i++) Play.goTo(Play.nextMazeStart());
		Assert.True(until(() => Play.active("lastChanceMenu") || results.alpha == 1, 12));
	}

	[Fact]
	public void deathShowsResultsThenRetryAndMenu() {
		Play.run(1);
		// Standing still, the trigger that follows the camera catches the cube about 3.8 s in.
		Assert.True(until(() => results.alpha == 1, 5));
		Assert.InRange(Play.gm.getPlayTime(), 3.5f, 4.2f);
		string time = Play.text("playTime");
		Assert.Equal("TIME: " + time, Play.text("time"));
		Assert.Equal("RECORD: " + time, Play.text("record"));
		Assert.True(Play.active("newRecord"));
		Assert.Equal(Play.gm.getPlayTime(), PlayerPrefs.GetFloat("hyperRecord"));
		Assert.Equal("EXP: 1", Play.text("gainedPoints"));
		Driver.Wait(1);
		Assert.Contains(music, a => a.pitch < 1);
		// Without Pro the retry prompt comes 2 s after death.
		Driver.Wait(0.9f);
		Assert.False(Play.active("webRetry"));
		Driver.Wait(0.2f);
		Assert.True(Play.active("retryButton"));
		Driver.Key("space");
		Assert.Equal(0, results.alpha);
		Assert.StartsWith("GET READY", Play.text("countDown"));
		Driver.Wait(1.5f);
		Assert.Equal("3", Play.text("countDown"));
		// The next death's prompt leads back to the menu.
		Assert.True(until(() => Play.active("menuButton"), 10));
		Driver.Click("menuButton");
		Driver.Wait(2.5f);
		Assert.Equal("scene: StartScene", Driver.Events[Driver.Events.Count - 1]);
		Play.errorsFree();
	}

	[Fact]
	public void lastChanceAcceptedPaysAndResumesOnce() {
		// 12 mazes then standing still: caught at 33.45 s in stage 4; 0.5 x 33.45 = 16.7 costs 16.
		dieAfter(50, 12);
		Assert.Equal(0, results.alpha);
		Assert.Equal("CONTINUE FOR 16 ENERGY?", Play.text("continueLabel"));
		Assert.Equal("10", Play.text("LastCountDown"));
		Driver.Wait(1.1f);
		Assert.Equal("9", Play.text("LastCountDown"));
		Assert.True(Driver.Click("acceptLastChance"));
		Assert.Equal(34, PlayerPrefs.GetInt("Energy"));
		Assert.Equal("34", Play.text("energy"));
		Assert.False(Play.active("lastChanceMenu"));
		// The camera is pulled back past the cube, then play goes on.
		Assert.True(until(() => camera.position.z >= Play.cube.position.z + 5, 3));
		string time = Play.text("playTime");
		Play.goTo(Play.nextMazeStart());
		Assert.NotEqual(time, Play.text("playTime"));
		// A second death in the run goes straight to the results.
		Assert.True(until(() => results.alpha == 1, 12));
		Assert.False(Play.active("lastChanceMenu"));
		Assert.True(until(() => Play.active("retryButton"), 2.5f));
		Driver.Click("retryButton");
		Assert.StartsWith("GET READY", Play.text("countDown"));
		Play.errorsFree();
	}

	[Fact]
	public void pauseStopsPlayUntilResumeAndQuitLeaves() {
		hyper(33);
		Assert.False(Driver.Click("pauseButton"));
		Driver.Wait(4.5f);
		Assert.True(Driver.Click("pauseButton"));
		Assert.True(Play.active("PauseScreen"));
		string time = Play.text("playTime");
		// Paused well past the 3.8 s that standing still survives: no time, no death, no music.
		Driver.Wait(5);
		Assert.Equal(time, Play.text("playTime"));
		Assert.Equal(0, results.alpha);
		Assert.DoesNotContain(music, a => a.isPlaying);
		Driver.Click("resumeButton");
		Assert.False(Play.active("PauseScreen"));
		Driver.Wait(0.5f);
		Assert.NotEqual(time, Play.text("playTime"));
		Assert.Contains(music, a => a.isPlaying);
		Driver.Click("pauseButton");
		Driver.Click("quitButton");
		Driver.Wait(2.5f);
		Assert.Equal("scene: StartScene", Driver.Events[Driver.Events.Count - 1]);
		Play.errorsFree();
	}

	[Fact]
	public void tutorialPanelsInTurnThenGame() {
		Play.start(("lv", 1), ("Tutorial", 7));
		Driver.Wait(3);
		Driver.Click("tutorialButton");
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
		Driver.Wait(2);
		Assert.Contains("scene: GameScene", Driver.Events);
		Driver.Wait(2.1f);
		Assert.True(Play.active("tutorialMovements(Clone)"));
		Assert.False(Play.active("continueMovements"));
		Transform hand = Play.find("hand").transform;
		float y = hand.localPosition.y;
		Driver.Wait(3);
		Assert.True(hand.localPosition.y > y);
		Driver.Click("continueMovements");
		Assert.Equal("REACH THE YELLOW OBJECT", Play.text("tipLabel"));
		// The yellow object waits at the next maze's start cell.
		Assert.Equal(new Vector3(18, 0, -36), Play.find("TutorialEnd(Clone)").transform.position);
		Play.goTo(Play.nextMazeStart());
		Assert.False(Play.active("TutorialEnd(Clone)"));
		foreach (string next in new[] { "continuePups", "continuePowersMenu", "continuePowersUse" }) {
			Assert.False(Play.active(next));
			Driver.Wait(1.1f);
			Assert.True(Driver.Click(next));
			Driver.Step();
		}
		// Frozen, with tips every 4, 5 and 6 s, until x is pressed.
		Vector3 cam = camera.position;
		Assert.Equal("USE THE RED POWER", Play.text("tipLabel"));
		Driver.Wait(4);
		Assert.StartsWith("TOUCH AND HOLD", Play.text("tipLabel"));
		Driver.Wait(5);
		Assert.StartsWith("WHILE HOLDING", Play.text("tipLabel"));
		Driver.Wait(6);
		Assert.Equal("USE THE RED POWER", Play.text("tipLabel"));
		Assert.Equal(cam, camera.position);
		Assert.False(Play.active("tutorialLast(Clone)"));
		Driver.Key("x");
		Driver.Wait(4.1f);
		Assert.True(Driver.Click("continueLast"));
		Assert.Equal(7, PlayerPrefs.GetInt("Tutorial"));
		Driver.Wait(0.1f);
		Assert.Equal(2, Driver.Events.FindAll(e => e == "scene: GameScene").Count);
		Assert.StartsWith("GET READY", Play.text("countDown"));
		Play.errorsFree();
	}

	// Records are kept per mode and only a strictly longer time replaces one.
	[Theory]
	[InlineData(1, "hyperRecord", 0f, 5.5f, true)]
	[InlineData(0, "minimalRecord", 10f, 10f, false)]
	[InlineData(2, "extremeRecord", 10f, 9f, false)]
	[InlineData(2, "extremeRecord", 10f, 10.25f, true)]
	public void recordOnlyForLongerTimePerMode(int mode, string key, float old, float time, bool isNew) {
		Play.run(mode);
		Driver.Click("pauseButton");
		foreach (string k in new[] { "hyperRecord", "minimalRecord", "extremeRecord" }) PlayerPrefs.SetFloat(k, old);
		Play.find("resultScreen").GetComponent<ResultScreenScript>().showResult(time, 5);
		float kept = isNew ? time : old;
		Assert.Equal(kept, PlayerPrefs.GetFloat(key));
		Assert.Equal("RECORD: " + GameManagerScript.formatTime(kept), Play.text("record"));
		Assert.Equal(isNew, Play.active("newRecord"));
		foreach (string k in new[] { "hyperRecord", "minimalRecord", "extremeRecord" })
			if (k != key) Assert.Equal(old, PlayerPrefs.GetFloat(k));
	}

	// With Pro the HYPER exp (time / 2) is counted into "exp" one point per 0.05 s, levelling up
	// past 35*lv*lv with lv*10 energy, up to level 6; a tap on the background skips the count.
	// Without Pro (or at level 6) nothing is counted and the retry prompt shows.
	[Theory]
	[InlineData(7, 1, 0, 100f, false, 2, 50, 20)]
	[InlineData(7, 5, 1250, 200f, true, 6, 1350, 60)]
	[InlineData(0, 1, 0, 100f, false, 1, 0, 0)]
	[InlineData(7, 6, 2000, 100f, false, 6, 2000, 0)]
	public void resultCountLevelsUpBehindPro(int pro, int lv, int exp, float time, bool skip, int lvAfter, int expAfter, int bonus) {
		Play.run(1);
		Driver.Click("pauseButton");
		PlayerPrefs.SetInt("Pro", pro);
		PlayerPrefs.SetInt("lv", lv);
		PlayerPrefs.SetInt("exp", exp);
		Play.find("resultScreen").GetComponent<ResultScreenScript>().showResult(time, 5);
		Assert.Equal("SAVED: " + (lv >= 6 ? "MAX" : exp.ToString()), Play.text("totalPoints"));
		Driver.Wait(1.5f);
		if (skip) Driver.Click("resultBg");
		else if (lvAfter > lv) Assert.InRange(int.Parse(Play.text("totalPoints").Substring(5)), exp + 8, exp + 12);
		Driver.Wait(skip ? 0.2f : 2.5f);
		Assert.Equal(expAfter, PlayerPrefs.GetInt("exp"));
		Assert.Equal(lvAfter, PlayerPrefs.GetInt("lv"));
		Assert.Equal(5 + bonus, PlayerPrefs.GetInt("Energy"));
		if (bonus > 0) Assert.Equal("LV " + lvAfter + ": +" + bonus + " ENERGY", Play.text("bonusPerLvUp"));
		Assert.Equal(expAfter == exp, Play.active("webRetry"));
		Assert.Equal(expAfter != exp, Play.active("resultSubMenu"));
	}

	// Too little energy flashes red and keeps the offer; refusing or the countdown ending shows
	// the results.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void lastChanceShortOfEnergyThenRefusedOrTimedOut(bool refuse) {
		dieAfter(0, 12);
		Assert.Equal("CONTINUE FOR 16 ENERGY?", Play.text("continueLabel"));
		Driver.Click("acceptLastChance");
		Assert.True(Play.active("redParticles"));
		Assert.True(Play.active("lastChanceMenu"));
		Assert.Equal(0, PlayerPrefs.GetInt("Energy"));
		if (refuse) Driver.Click("refuseLastChance");
		else {
			Driver.Wait(9.5f);
			Assert.Equal("1", Play.text("LastCountDown"));
			Assert.Equal(0, results.alpha);
			Driver.Wait(1);
		}
		Assert.False(Play.active("lastChanceMenu"));
		Assert.Equal(1, results.alpha);
		Assert.Equal("TIME: " + Play.text("playTime"), Play.text("time"));
	}

	[Fact]
	public void deathInStageThreeHasNoLastChance() {
		// 11 mazes then standing still: caught at 31.6 s, still in stage 3.
		dieAfter(33, 11);
		Assert.Equal(3, Play.gm.getStage());
		Assert.False(Play.active("lastChanceMenu"));
		Assert.Equal(1, results.alpha);
	}
}
