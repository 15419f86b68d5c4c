using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player's own scenes on the engine stand-in and acts as a user would.
static class Play {
	// Fresh engine and prefs, the given prefs saved, then the start scene.
	public static void start(params (string key, int value)[] prefs) {
		Driver.Reset();
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		Scenes.Register();
		Driver.LoadScene("StartScene");
	}

	// From the menu into a run of that mode (0 MINIMAL, 1 HYPER, 2 EXTREME), up to play.
	public static void run(int mode, params (string key, int value)[] prefs) {
		var all = new List<(string, int)> { ("lv", 1), ("Tutorial", 7), ("mode", mode), ("unlockMinimal", 7), ("Letters", 7) };
		all.AddRange(prefs);
		start(all.ToArray());
		Driver.Wait(3);
		Driver.Click(mode == 0 ? "minimalButton" : mode == 2 ? "extremeButton" : "hyperButton");
		Driver.Wait(2);
		Assert.Contains("scene: GameScene", Driver.Events);
		Driver.Wait(4.5f);
	}

	public static GameObject find(string name) { return GameObject.Find(name); }
	public static string text(string name) { return find(name).GetComponent<UILabel>().text; }
	public static bool active(string name) { return find(name) != null; }
	public static GameManagerScript gm { get { return find("GameManager").GetComponent<GameManagerScript>(); } }
	public static Transform cube { get { return find("Player(Clone)").transform; } }
	public static void errorsFree() { Assert.DoesNotContain(Driver.Events, e => e.StartsWith("error:")); }

	// The cube's maze number and cell from its position: cells are 6 units, mazes 36 deep.
	public static (int maze, int x, int y) cell() {
		Vector3 p = cube.position;
		int n = (int)Math.Floor((-p.z + 1) / 36);
		return (n, (int)Math.Round(p.x / 6), (int)Math.Round((-p.z - 36 * n) / 6));
	}
	public static MyMaze maze(int n) { return find("MAZE " + n % 10).GetComponent<MyMaze>(); }

	public static bool stopped() {
		foreach (string d in new[] { "up", "down", "left", "right" })
			if (cube.Find("directions/" + d).gameObject.activeSelf) return true;
		return false;
	}

	// The key that moves the cube that way: every mode but MINIMAL inverts.
	public static string keyFor(Vector3 d, bool inverted) {
		if (inverted) d = -d;
		return d == Vector3.left ? "left" : d == Vector3.right ? "right" : d == Vector3.forward ? "up" : "down";
	}

	static readonly Vector3[] sides = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };

	// First step of the way from the cube's cell to the target, through the maze's open sides;
	// a target in a later maze goes out of the end door, southward.
	static Vector3 firstStep((int maze, int x, int y) from, (int maze, int x, int y) to) {
		MyMaze m = maze(from.maze);
		(int, int) goal = to.maze == from.maze ? (to.x, to.y) : (m.getEndCell().X, m.getEndCell().Y);
		if ((from.x, from.y) == goal) return Vector3.back;
		var back = new Dictionary<(int, int), (int, int)>();
		var queue = new Queue<(int, int)>();
		queue.Enqueue((from.x, from.y));
		back[(from.x, from.y)] = (from.x, from.y);
		while (queue.Count > 0) {
			var (x, y) = queue.Dequeue();
			if ((x, y) == goal) break;
			for (int i = 0; i < 4; i++) {
				if (!m.cellArray[x, y].walls[i]) continue;
				var n = (x + (int)sides[i].x, y - (int)sides[i].z);
				if (n.Item1 < 0 || n.Item1 > 7 || n.Item2 < 0 || n.Item2 > 5 || back.ContainsKey(n)) continue;
				back[n] = (x, y);
				queue.Enqueue(n);
			}
		}
		var c = goal;
		while (back[c] != (from.x, from.y)) c = back[c];
		return new Vector3(c.Item1 - from.x, 0, from.y - c.Item2);
	}

	// Drives the cube with arrow keys to that cell, stop by stop.
	public static void goTo((int maze, int x, int y) target, bool inverted = true) {
		for (int presses = 0; presses < 60 && cell() != target; presses++) {
			Driver.Key(keyFor(firstStep(cell(), target), inverted));
			for (int i = 0; i < 180 && !stopped(); i++) Driver.Step();
		}
		Assert.Equal(target, cell());
	}

	// The next maze's start cell, through the current maze's end door.
	public static (int, int, int) nextMazeStart() {
		var c = cell();
		return (c.maze + 1, maze(c.maze).getEndCell().X, 0);
	}
}
