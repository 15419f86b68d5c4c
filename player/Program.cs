/*
 * Runs the game without a screen, driven by standard input. After loading preferences and the
 * start scene, it reads one command per line and hands it to Driver, which steps frames or
 * delivers a key, click or GUI press. report runs after the start and after every command, and
 * prints the events logged since its last call plus each visible label whose text is new or
 * changed; eventsShown and labelsShown carry that state between calls. A command that throws
 * prints its exception and the loop goes on, while quit or the end of input saves the preferences.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

// The Unity player's part: loads the start scene and plays typed commands, printing what changed.
class Program {
	const string usage = "commands: wait SECONDS | key NAME | click NAME | gui CAPTION | look | quit";

	static int eventsShown;
	/// <summary>
	/// Keyed by reference, so two labels that share a name stay apart; it holds each visible
	/// label's text as of the last report.
	/// </summary>
	static Dictionary<UILabel, string> labelsShown = new Dictionary<UILabel, string>(ReferenceEqualityComparer.Instance);

	static int Main(string[] args) {
		PlayerPrefs.Load(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt"));
		Scenes.Register();
		Driver.LoadScene("StartScene");
		report();
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == "quit") break;
			if (line.Length == 0) continue;
			try {
				run(line);
			} catch (Exception e) {
				Console.WriteLine("error: " + e);
			}
			report();
		}
		PlayerPrefs.Save();
		return 0;
	}

	static void run(string line) {
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command) {
		// Seconds are read in invariant format, and Driver.Wait runs that many 1/60 s frames,
		// rounded: wait 0.5 runs 30 frames and wait 0.005 runs none. A number that does not parse
		// falls through to the usage line.
		case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
			Driver.Wait(seconds);
			break;
		case "key" when arg != "":
			Driver.Key(arg);
			break;
		case "click" when arg != "":
			if (!Driver.Click(arg)) Console.WriteLine("nothing active is named " + arg);
			break;
		case "gui" when arg != "":
			Driver.Gui(arg);
			break;
		case "look" when arg == "":
			look();
			break;
		default:
			Console.WriteLine(usage);
			break;
		}
	}

	// Prints the new events and each label that appeared or whose text changed.
	static void report() {
		// Unity shows a new scene only after its first frame.
		if (Driver.FirstFrameDue) Driver.Step();
		List<string> events = Driver.Events;
		// A count below the number already shown means the list was cleared, so printing starts
		// over from its first entry.
		if (eventsShown > events.Count) eventsShown = 0;
		for (; eventsShown < events.Count; eventsShown++) Console.WriteLine(events[eventsShown]);
		Dictionary<UILabel, string> now = new Dictionary<UILabel, string>(ReferenceEqualityComparer.Instance);
		foreach (UILabel l in labels()) {
			string text = textOf(l), before;
			if (!labelsShown.TryGetValue(l, out before) || before != text) Console.WriteLine(l.gameObject.name + ": " + text);
			now[l] = text;
		}
		// Replacing the map forgets labels that are no longer visible, so one that reappears is
		// printed again even with its old text.
		labelsShown = now;
	}

	static void look() {
		foreach (UILabel l in labels()) Console.WriteLine(l.gameObject.name + ": " + textOf(l));
		foreach (string text in Driver.GuiLabels) Console.WriteLine("gui: " + text);
		GameObject cube = GameObject.Find("Player(Clone)");
		if (cube == null) return;
		Vector3 p = cube.transform.position;
		string shown = "", keys = "";
		Transform directions = cube.transform.Find("directions");
		for (int i = 0; directions != null && i < directions.childCount; i++) {
			GameObject arrow = directions.GetChild(i).gameObject;
			if (!arrow.activeSelf) continue;
			shown += " " + arrow.name;
			keys += " " + keyFor(arrow.name);
		}
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "cube: ({0:0.0}, {1:0.0}, {2:0.0}) arrows:{3}{4}",
			p.x, p.y, p.z, shown == "" ? " none" : shown, keys == "" ? "" : " (keys:" + keys + ")"));
	}

	// Every mode but minimal turns the input round.
	static string keyFor(string arrow) {
		GameObject gm = GameObject.Find("GameManager");
		// With no GameManager the arrow's own name comes back; in any mode but MINIMAL an active
		// up arrow is reported as the down key, and left as right.
		if (gm == null || gm.GetComponent<GameManagerScript>().getCurrentGameType() == MazeManager.GameType.MINIMAL) return arrow;
		switch (arrow) {
		case "up": return "down";
		case "down": return "up";
		case "left": return "right";
		case "right": return "left";
		}
		return arrow;
	}

	// The labels on screen: enabled, opaque, on active objects, not in a hidden panel.
	static List<UILabel> labels() {
		List<UILabel> found = new List<UILabel>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel))) {
			UILabel l = (UILabel)o;
			if (l.enabled && l.alpha > 0 && l.gameObject.activeInHierarchy && !inHiddenPanel(l.transform)) found.Add(l);
		}
		return found;
	}

	static bool inHiddenPanel(Transform t) {
		for (; t != null; t = t.parent) {
			UIPanel panel = t.GetComponent<UIPanel>();
			// A panel anywhere up the parent chain at alpha 0 or below hides the label, whatever
			// the label's own alpha.
			if (panel != null && panel.alpha <= 0) return true;
		}
		return false;
	}

	static string textOf(UILabel l) {
		// Line breaks become spaces so each label prints on one line; a null text prints as empty.
		return (l.text ?? "").Replace("\n", " ").Trim();
	}
}
