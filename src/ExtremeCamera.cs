/*
 * Moves the camera back along its local z axis, then sways its roll angle back and forth each time
 * ecUpdate is called, and can do a full 360-degree barrel roll in the middle of the sway.
 * startMoving starts the moveBack coroutine. isMoving only becomes true when that coroutine
 * reaches its target, so ecUpdate does nothing before then.
 */
using UnityEngine;
using System.Collections;

public class ExtremeCamera : MonoBehaviour {
	bool isMoving;
	bool isRolling;
	
	float barrelRotationDegrees = 0;
	int factor = 1;	
	
	float percent = 0.5f;
	
	Vector3 cameraNormalPosition = new Vector3(0, -2.0f, 30);
	Vector3 cameraMovingPosition = new Vector3(0, -2.0f, 70);
	
	public void startMoving() {
		if(isMoving == false) {
			StartCoroutine("moveBack");
		}
	}
	
	
	// just calling this function that moves the camera back does not work since the execution of the script
	// would run parallel with the incoming animations. Figured out a better way with coroutines.
	IEnumerator moveBack() {
		while(Vector3.Distance(transform.localPosition, cameraMovingPosition) > 0.5f) {
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, cameraMovingPosition, Time.deltaTime * 30);
			yield return null;
		}
		isMoving = true;
	}
	
	public void stopMoving() {
		if(isMoving == true) {
			isMoving = false;
		}
	}
	
	public void ecUpdate() {
		
		if(isMoving == true) {
			if(isRolling == false) {
		
				// The angle is taken before percent advances. For example, percent 0.5 gives 0
				// degrees and y=7, so percent grows by deltaTime/7, while at ±70 degrees y=17 and
				// the sweep slows near both ends.
				float rotationDegrees = Mathf.Lerp(-70, 70, percent);
						
				float y = Mathf.Abs(rotationDegrees / 7) + 7;

				percent += Time.deltaTime * factor / y;
			
				if(percent >= 1.0) {
					percent = 1.0f;
					factor = -1;
				}
			
				if(percent <= 0) {
					percent = 0.0f;
					factor = 1;
				}
				
				transform.rotation = Quaternion.Euler(48, -180, rotationDegrees);
			}
			else {
				// The roll turns at 50 degrees per second in the current sway direction, and stops
				// after 360 degrees of total travel. Percent is left unchanged during the roll, so
				// the sway picks up again at the angle where the roll began.
				float change = factor * (Time.deltaTime * 50);
				barrelRotationDegrees += Mathf.Abs(change);
				float z = transform.localEulerAngles.z + change;
				transform.rotation = Quaternion.Euler(48, -180, z);
				
				if(barrelRotationDegrees >= 360) {
					barrelRotationDegrees = 0;
					isRolling = false;	
				}
					
			}
		}
		
	}
	

	public void barrelRoll() {
		barrelRotationDegrees = 0;
		isRolling = true;
	}
}
