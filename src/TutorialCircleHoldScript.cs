using UnityEngine;

public class TutorialCircleHoldScript : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Scale oscillates between 0.3 and 1.0, with a 1.4 s round trip.
        transform.localScale = new Vector3(Mathf.PingPong(Time.time, .7f) + .3f, Mathf.PingPong(Time.time, .7f) + .3f, 1);
    }
}
