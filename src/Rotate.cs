/*
 * Spins the object in local space each frame around every axis whose flag is set, at speed degrees
 * per second; opposite flags such as left and right cancel out.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {


	public int speed;

	public bool left;
	public bool right;
	public bool up;
	public bool down;
	
	public bool forward;
	public bool backward;

	void Update() {
		
		if ( left) {
			transform.Rotate(Vector3.left*Time.deltaTime*speed);
		}
		
		if ( right) {
			transform.Rotate(Vector3.right*Time.deltaTime*speed);
		}
		
		if ( up ) {
			transform.Rotate(Vector3.up*Time.deltaTime*speed);
		}
		
		if ( down ) {
			transform.Rotate(Vector3.down*Time.deltaTime*speed);
		}
		
		if ( forward ) {
			transform.Rotate(Vector3.forward*Time.deltaTime*speed);
		}
		
		if ( backward ) {
			transform.Rotate(Vector3.back*Time.deltaTime*speed);
		}
	}
}
