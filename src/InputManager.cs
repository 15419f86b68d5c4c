/*
 * Routes keyboard input to the maze and wires on-screen buttons to game-manager actions. Start
 * looks up the scene's MazeManager and the GameManagerScript on this same object, then subscribes
 * click handlers through UIEventListener. Keyboard polling runs each frame only while the static
 * flag set by activateGameControls is true. Arrow keys change the maze direction, and z, x and c
 * trigger path display, maze explosion and auto mode.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{

	private const float TOUCH_DELTA = 0.5f;
	private const float HOLD_DELTA = 0.2f;
	public bool DEBUGMODE;
	private static bool inGameControlsAreActive = false;
	private MazeManager m;
	private GameManagerScript gm;
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	public GameObject retryButton;
	public GameObject returnToMenuButton;
	public GameObject pauseButton;
	public GameObject resumeButton;
	public GameObject quitButton;
	public GameObject buyEnergyFromPauseButton;
	public GameObject buyEnergyFromResultScreenButton;
	public GameObject buyEnergyFromLastChanceButton;
	public GameObject lastChanceButton;
	public GameObject returnFromLastChanceMenuButton;
	public GameObject powerButton0;
	public GameObject powerButton1;
	public GameObject powerButton2;

	private bool isInMenu;
	private float touchTimer;

	private static bool alreadyMoved;

	private void Start ()
	{
		// A scene object named "MazeManager" must exist and be active, and a GameManagerScript
		// must sit on this GameObject; otherwise m or gm stays null and later input throws.
		m = GameObject.Find ("MazeManager").GetComponent<MazeManager> ();
		gm = GetComponent<GameManagerScript> ();

		// Each handler is subscribed once here. The pause and result-screen buy buttons share one
		// handler.
		UIEventListener.Get (retryButton).onClick += retryMethod;
		UIEventListener.Get (returnToMenuButton).onClick += returnToMenuMethod;
		UIEventListener.Get (pauseButton).onClick += pauseMethod;
		UIEventListener.Get (resumeButton).onClick += resumeMethod;
		UIEventListener.Get (quitButton).onClick += quitMethod;
		UIEventListener.Get (buyEnergyFromPauseButton).onClick += buyEnergyMethod;
		UIEventListener.Get (buyEnergyFromResultScreenButton).onClick += buyEnergyMethod;
		UIEventListener.Get (buyEnergyFromLastChanceButton).onClick += buyEnergyFromLastChanceMethod;
		UIEventListener.Get (lastChanceButton).onClick += lastChanceMethod;
		UIEventListener.Get (returnFromLastChanceMenuButton).onClick += returnFromLastChanceMenuMethod;
	}

	private void Update ()
	{

		if (inGameControlsAreActive) {
			inputUpdate ();
		}

	}
	/// <summary>
	/// Because the flag is static, one call switches keyboard control for every InputManager at
	/// once. It also clears alreadyMoved each time.
	/// </summary>
	public static void activateGameControls (bool b)
	{
		inGameControlsAreActive = b;
		alreadyMoved = false;
	}
	private void inputUpdate ()
	{
		// Arrows act on key release, so holding a key sends nothing until it is let go. Up and
		// down map to world forward and back.
		if (Input.GetKeyUp ("left")) {
			m.setDirection (Vector3.left);
		}
		if (Input.GetKeyUp ("right")) {
			m.setDirection (Vector3.right);
		}
		if (Input.GetKeyUp ("up")) {
			m.setDirection (Vector3.forward);
		}
		if (Input.GetKeyUp ("down")) {
			m.setDirection (Vector3.back);
		}
		
		// These keys fire once per press, on key-down.
		if (Input.GetKeyDown ("z")) {
			gm.showRightPath ();
		}
		if (Input.GetKeyDown ("x")) {
			gm.explodeMaze ();
		}
		if (Input.GetKeyDown ("c")) {
			gm.autoMode ();
		}
	}


	private void retryMethod (GameObject g)
	{
		gm.retry ();
	}

	private void returnToMenuMethod (GameObject g)
	{
		// GameObject.Find returns only active objects, so both the pause button and the result
		// screen must be active here. The result screen is hidden by zero alpha rather than being
		// deactivated.
		GameObject.Find ("pauseButton").SetActive (false);
		UIPanel r = GameObject.Find ("resultScreen").GetComponent<UIPanel> ();
		r.alpha = 0;
		gm.goToMainMenu ();
	}

	private void quitMethod (GameObject g)
	{
		// Unlike returnToMenuMethod, this leaves the pause button and result screen as they are.
		gm.goToMainMenu ();
	}

	private void pauseMethod (GameObject g)
	{
		gm.pauseGame ();
	}
	
	private void resumeMethod (GameObject g)
	{
		gm.unPauseGame ();
	}

	private void buyEnergyMethod (GameObject g)
	{
	}

	private void buyEnergyFromLastChanceMethod (GameObject g)
	{
	}

	private void lastChanceMethod (GameObject g)
	{
		gm.useLastChance ();
	}

	private void returnFromLastChanceMenuMethod (GameObject g)
	{
		gm.refuseLastChance ();
	}

}
