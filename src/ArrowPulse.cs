using UnityEngine;

public class ArrowPulse : MonoBehaviour {
	
	private float scale = 1f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		scale+=Time.deltaTime;
		// Scale rises by 1 per second and wraps back to 1 past 1.4, a 0.4 second pulse.
		if(scale>1.4f)
			scale=1f;
		transform.localScale = new Vector3(scale, scale, scale);
	}
}
