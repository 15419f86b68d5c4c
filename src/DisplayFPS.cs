/*
 * Displays a smoothed frame rate and frame time as a white label near the bottom of the screen.
 */
using UnityEngine;

public class DisplayFPS : MonoBehaviour {
	
	float deltaTime = 0.0f;

	void Update() {
		// Exponential moving average: each frame moves the value 10% of the way toward the latest
		// frame time.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI() {
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, h - h / 20, w/1.7f, h * 2 / 100);
		style.alignment = TextAnchor.UpperRight;
		style.fontSize = h * 4 / 100;
		style.normal.textColor = new Color (1f, 1f, 1f, 1f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		// Arguments are given in the order ms, fps, but the format prints fps first. At a steady
		// 60 fps the label reads "60 fps (16.7 ms)".
		string text = string.Format("{1:0.} fps ({0:0.0} ms)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
