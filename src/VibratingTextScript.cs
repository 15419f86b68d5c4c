/*
 * Jitters the object around its starting local position. Each time the timer passes 0.05 s it sets
 * x and y to the start plus random offsets in [-1.4, 1.4] and keeps z unchanged.
 */
using UnityEngine;

public class VibratingTextScript : MonoBehaviour {

    private float startPositionX;
    private float startPositionY;
    private float timer;

	// Use this for initialization
	void Start ()
    {
        startPositionX = transform.localPosition.x;
        startPositionY = transform.localPosition.y;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (timer < .05f)
        {
            timer += Time.deltaTime;
        }
        else
        {
            timer = 0f;
            float rh = Random.Range(-1.4f, 1.4f);
            float rv = Random.Range(-1.4f, 1.4f);
            // Offsets are applied to the recorded start, not the current position, so they never
            // accumulate.
            transform.localPosition = new Vector3(startPositionX + rh, startPositionY + rv, transform.localPosition.z);
        }
    }
}
