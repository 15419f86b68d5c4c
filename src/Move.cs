/*
 * Moves its object every frame along each direction whose flag is set, at speed units per second
 * in the object's local space.
 */
using UnityEngine;

public class Move : MonoBehaviour {
	public bool left;
	public bool right;
	public bool up;
	public bool down;
	public bool forward;
	public bool backward;

	public float speed = 100f;

	// Update is called once per frame
	void Update () {
		// The flags add together, so left and right both set cancel out, while left and forward
		// both set move diagonally.
		if(left) {
			transform.Translate(Vector3.left*Time.deltaTime*speed);
		}
		if(right) {
			transform.Translate(Vector3.right*Time.deltaTime*speed);
		}
		if(up) {
			transform.Translate(Vector3.up*Time.deltaTime*speed);
		}
		if(down) {
			transform.Translate(Vector3.down*Time.deltaTime*speed);
		}
		if(forward) {
			transform.Translate(Vector3.forward*Time.deltaTime*speed);
		}
		if(backward) {
			transform.Translate(Vector3.back*Time.deltaTime*speed);
		}
	}
}
