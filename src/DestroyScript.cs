using UnityEngine;

public class DestroyScript : MonoBehaviour {
	
	public float destroyAfter;
	
	// Use this for initialization
	void Start () {
		// Counted in seconds from Start; zero destroys the object within the current frame.
		Destroy (gameObject, destroyAfter);
	}
}
