/*
 * Draws a column of IMGUI buttons at the top left that rewrite PlayerPrefs. "reset" writes a full
 * set of default values, "DEBUG" sets DEBUGMODE_GM to 7, "skip tutorial" sets Tutorial to 7, and
 * "extreme" sets Letters to 7 and reloads StartScene.
 */
using UnityEngine;

public class StartSceneDebug : MonoBehaviour {

    float w, h;
    public GameObject proButton;

    void Start()
    {
        // Button sizes are computed once, as a fifth of the width and a tenth of the height, so
        // later resolution changes are not picked up.
        w = Screen.width / 5f;
        h = Screen.height / 10f;

    }

    void OnGUI()
    {
        // Writes lv 1 rather than 0, so the start menu's first-run seeding does not run again.
        if (GUI.Button(new Rect(0, 0, w, h), "reset"))
        {
            // put dummy variables
            PlayerPrefs.SetInt("lv", 1);
            PlayerPrefs.SetInt("exp", 0);
            PlayerPrefs.SetInt("unlockMinimal", 0);
            PlayerPrefs.SetFloat("minimalRecord", 0);
            PlayerPrefs.SetFloat("hyperRecord", 0);
            PlayerPrefs.SetFloat("extremeRecord", 0);
            PlayerPrefs.SetInt("Energy", 77);
            PlayerPrefs.SetInt("Letters", 0);
            PlayerPrefs.SetInt("Tutorial", 0);
            PlayerPrefs.SetInt("ExpTutorial", 6);
            PlayerPrefs.SetInt("Pro", 0);
            PlayerPrefs.SetInt("DEBUGMODE_GM", 0);
            proButton.SetActive(true);
        }
        if (GUI.Button(new Rect(0, h, w, h), "DEBUG"))
        {
            PlayerPrefs.SetInt("DEBUGMODE_GM", 7);
        }
        if (GUI.Button(new Rect(0, h * 2, w, h), "skip tutorial"))
        {
            PlayerPrefs.SetInt("Tutorial", 7);
        }

        if (GUI.Button(new Rect(0, h * 3, w, h), "extreme"))
        {
            PlayerPrefs.SetInt("Letters", 7);
            // Reloading the scene reruns Start methods, so the new Letters value is read at once.
            Application.LoadLevel("StartScene");
        }

    }


}
