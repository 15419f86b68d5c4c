/*
 * Tints the attached sprite every frame from a five-key gradient driven by PingPong of time / 5.
 * The input runs 0 to 1 over five seconds and back over the next five, so one full colour cycle
 * takes ten seconds.
 */
using UnityEngine;

public class TitleLerpColor : MonoBehaviour {

    private SpriteRenderer s;
    private Gradient g;
    private GradientColorKey[] gck;
    private GradientAlphaKey[] gak;

    // Use this for initialization
    void Start ()
    {
        s = GetComponent<SpriteRenderer>();

        g = new Gradient();
        gck = new GradientColorKey[5];
        gak = new GradientAlphaKey[2];
        // Keys are symmetric, with key 0 equal to key 4 and key 1 equal to key 3, so both halves
        // of the ping-pong pass through the same colours.
        gck[0].color = new Color(128f/255f,128f/255f,255f/255f);
        gck[0].time = 0f;
        gck[1].color = new Color(128f / 255f, 255f/255f, 255f/255f);
        gck[1].time = 0.25f;
        gck[2].color = new Color(128f/255f, 232f/255f, 152f/255f);
        gck[2].time = 0.5f;
        gck[3].color = new Color(128f / 255f, 255f/255f, 255f/255f);
        gck[3].time = 0.75f;
        gck[4].color = new Color(128f/255f, 128f/255f,255f/255f);
        gck[4].time = 1f;
        // Alpha stays 1 across the whole gradient.
        gak[0].alpha = 1;
        gak[0].time = 0f;
        gak[1].alpha = 1;
        gak[1].time = 1f;
        g.SetKeys(gck, gak);

    }
	
	// Update is called once per frame
	void Update ()
    {
        // For example, at 7.5 s the input is 1.5, PingPong gives 0.5, and the sprite takes key 2's
        // colour.
        s.color = g.Evaluate(Mathf.PingPong(Time.time / 5f, 1f));
	}
}
