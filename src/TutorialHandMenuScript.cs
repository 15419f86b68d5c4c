/*
 * Loops a pop-up animation on powerMenu. After 1.5 s it grows from zero to full scale, holds until
 * the timer passes 5 s, then collapses and starts over.
 */
using UnityEngine;

public class TutorialHandMenuScript : MonoBehaviour {

    public GameObject powerMenu;
    private float menuSize;
    private bool waitAMoment;
    private float timer;

    // Use this for initialization
    void Start () {
        powerMenu.transform.localScale = Vector3.zero;

    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if (timer > 1.5f)
        {
            if (menuSize >= 1f)
            {
                if (timer > 5f)
                {
                    timer = 0;
                    menuSize = 0;
                    powerMenu.transform.localScale = Vector3.zero;
                }
            }
            else
            {
                // Grows by 0.05 per frame rather than per second, so it takes 20 frames and its
                // duration depends on the frame rate.
                menuSize += 0.05f;
                powerMenu.transform.localScale = new Vector3(menuSize, menuSize, 1);
            }
        }

	
	}
}
