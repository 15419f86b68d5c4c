/*
 * Bobs its object up and down at speed units per second, reversing every changeDirectionTime
 * seconds.
 */
using UnityEngine;

public class MoveUpDown : MonoBehaviour {
	private bool goUp = true;
	public float speed = 0.5f;
	public float changeDirectionTime = 1f;

	void Start() {
		// With zero delay the first flip comes at once, so the first full leg is downward.
		InvokeRepeating("changeDirection", 0f, changeDirectionTime);
	}

	// Update is called once per frame
	void Update () {
		if(goUp) {
			transform.Translate(Vector3.up * Time.deltaTime * speed);
		}
		else {
			transform.Translate(Vector3.down * Time.deltaTime * speed);
		}

	}

	void changeDirection() {
		goUp = !goUp;
	}
}
