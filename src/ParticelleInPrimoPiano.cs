/*
 * Moves every renderer on this object and its children into the "UI" sorting layer at start.
 */
using UnityEngine;


public class ParticelleInPrimoPiano : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.sortingLayerName = "UI";
        }
	}
	
}
