/*
 * Resets the DEBUGMODE_GM PlayerPrefs flag to zero whenever this component starts.
 */
using UnityEngine;

public class SecretDebugScript : MonoBehaviour {


	public GameObject debugObject;

	private int counter = 0;
	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt("DEBUGMODE_GM", 0);
	}
	
	void OnClick() {

	}
}
