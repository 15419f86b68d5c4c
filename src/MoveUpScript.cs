using UnityEngine;

/// <summary>
/// Component with empty Start and Update; it does nothing while attached.
/// </summary>
public class MoveUpScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
