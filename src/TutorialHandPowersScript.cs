/*
 * Loops a three-phase hand animation. The hand slides left 0.4 units from its start, waits 1.5 s,
 * hides its child "circle" and tilts to -40 degrees, then after another 1.5 s restores position,
 * rotation and circle.
 */
using UnityEngine;

public class TutorialHandPowersScript : MonoBehaviour {

    private GameObject circle;
    private Vector3 startPosition;
    private float minX;
    private bool goLeft = true;
    private bool waitAMoment;
    private float timer;

    // Use this for initialization
    void Start () {

        // Requires a direct child named "circle".
        circle = transform.FindChild("circle").gameObject;
        startPosition = transform.position;
        minX = startPosition.x - 0.4f;
        goLeft = true;
    }
	
	// Update is called once per frame
	void Update () {

        if (goLeft)
        {
            // Moves 0.1 × 3 = 0.3 units per second, so the 0.4-unit slide takes about 1.33 s.
            transform.Translate(((Vector3.left / 10) * Time.deltaTime) * 3f);
            if (transform.position.x <= minX)
            {
                goLeft = false;
                waitAMoment = true;
            }
        }
        else if (waitAMoment)
        {
            // One timer serves both waiting phases and is reset at each transition.
            timer += Time.deltaTime;
            if (timer > 1.5f)
            {
                circle.SetActive(false);
                timer = 0f;
                waitAMoment = false;
                transform.localEulerAngles = new Vector3(0f, 0f, -40f);
            }
        }
        else
        {
            timer += Time.deltaTime;
            if (timer > 1.5f)
            {
                timer = 0;
                transform.position = startPosition;
                transform.localEulerAngles = Vector3.zero;
                circle.SetActive(true);
                goLeft = true;
            }
        }

	
	
	}
}
