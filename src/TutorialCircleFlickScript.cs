/*
 * Shows a hidden sprite when flick() is called and grows it from half scale to full at one unit
 * per second, then hides it again, about half a second per flick.
 */
using UnityEngine;

public class TutorialCircleFlickScript : MonoBehaviour {

    private bool isGrowing;
    private SpriteRenderer s;
    private float scale = .5f;

	// Use this for initialization
	void Start ()
    {
        s = GetComponent<SpriteRenderer>();
        s.enabled = false;
        
    }

    /// <summary>
    /// Calling flick mid-growth restarts it from scale 0.5.
    /// </summary>
    public void flick()
    {
        scale = .5f;
        s.enabled = true;
        transform.localScale = new Vector3(scale, scale, scale);
        isGrowing = true;
    }
	
	// Update is called once per frame
	void Update () {
        
        if (isGrowing)
        {
                scale += Time.deltaTime;
                transform.localScale = new Vector3(scale, scale, scale);
            // The final frame may overshoot 1 slightly before the sprite is hidden.
            if (scale >= 1f)
            {
                s.enabled = false;
                isGrowing = false;
            }
        }

	}
}
