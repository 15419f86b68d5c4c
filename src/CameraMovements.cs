/*
 * Sways the camera within fixed bounds around a start orientation, and can ease it back to that
 * orientation. startMoving arms the sway, and each cUpdate call then advances three Euler angles
 * that bounce between their limits. stopMoving freezes the camera where it is.
 * returnToInitialPosition stops the sway and starts a coroutine that eases the camera back. Each
 * of the three entry points first stops any running coroutine, so a return in progress never
 * competes with a new sway.
 */
using UnityEngine;
using System.Collections;

//////////////////////////////////////////////////////////////
// MONOBEHAVIOUR: CameraMovements /////////////////

public class CameraMovements : MonoBehaviour {
	
	private float rotationX=0f;
	private float rotationY=0f;
	private float rotationZ=0f;

	/// <summary>
	/// Direction of travel for each axis, either +1 or -1. It is flipped whenever the angle reaches
	/// a bound.
	/// </summary>
	private int xFactor = 1;
	private int yFactor = 1;
	private int zFactor = 1;

	private bool cameraDance = false;

	private const float START_ROTATION_X=48f; 
	private const float START_ROTATION_Y=180f; 
	private const float START_ROTATION_Z=0f; 
	private Quaternion startRotation = Quaternion.Euler(START_ROTATION_X,START_ROTATION_Y,START_ROTATION_Z);
	
	//////////////
	// PUBLIC ///

	//CameraMovement updater
	public void cUpdate() {
		if(cameraDance){
			float auxRotationX=12f * Time.deltaTime/2 * xFactor;
			float auxRotationY=10f * Time.deltaTime/2 * yFactor;
			float auxRotationZ=8f * Time.deltaTime/2 * zFactor;
			rotationX+= auxRotationX;
			rotationY+= auxRotationY;
			rotationZ+= auxRotationZ;
			transform.rotation = Quaternion.Euler(rotationX,rotationY,rotationZ);

			// Bounds are centred on the start rotation: X at 48±10, Y at 180±10 and Z at 0±15.
			if(rotationX<38f){ 
				rotationX=38f; 
				xFactor=1; 
			}else if(rotationX>58f){ 
				rotationX=58f; 
				xFactor=-1; 
			}

			if(rotationY<170f){ 
				rotationY=170f; 
				yFactor=1; 
			}else if(rotationY>190f){ 
				rotationY=190f; 
				yFactor=-1; 
			}

			if(rotationZ<-15f){ 
				rotationZ=-15f; 
				zFactor=1; 
			}else if(rotationZ>15f){ 
				rotationZ=15f; 
				zFactor=-1; 
			}
		}
	}

	//Start moving the camera in a noisy way
	public void startMoving() {
		StopAllCoroutines ();

		// If the sway is already running, this keeps its current angles and directions instead of
		// restarting it.
		if(!cameraDance){
			rotationX = START_ROTATION_X;
			rotationY = START_ROTATION_Y;
			rotationZ = START_ROTATION_Z;

			// Each axis starts in a random direction, so successive sways differ.
			xFactor = Random.Range (0f,1f)>=0.5f ? 1 : -1;
			yFactor = Random.Range (0f,1f)>=0.5f ? 1 : -1;
			zFactor = Random.Range (0f,1f)>=0.5f ? 1 : -1;

			cameraDance = true;
		}
	}

	//Stop moving the camera entirely
	public void stopMoving() {
		StopAllCoroutines ();
		cameraDance = false;
	}
	
	//Stop moving the camera entirely and return to original rot
	public void returnToInitialPosition() {
		StopAllCoroutines ();

		cameraDance = false;

		rotationX = START_ROTATION_X;
		rotationY = START_ROTATION_Y;
		rotationZ = START_ROTATION_Z;

		StartCoroutine ("returnToStartCoroutine");
	}
	
	
	
	
	//////////////
	// PRIVATE ///
	

	IEnumerator returnToStartCoroutine(){
		// Lerp with t = deltaTime moves the rotation part of the way each frame and only
		// approaches the target. The loop therefore ends inside a ±0.2° band around the target,
		// and then snaps to it exactly.
		while (transform.localEulerAngles.x < 47.8f || transform.localEulerAngles.x > 48.2f ||
		       transform.localEulerAngles.y < 179.8f || transform.localEulerAngles.y > 180.2f ||
		       transform.localEulerAngles.z < -0.2f || transform.localEulerAngles.z >  0.2f ) {
			transform.rotation = Quaternion.Lerp(transform.rotation, startRotation, Time.deltaTime);
			yield return null;
		}
		transform.rotation= startRotation;
	}
	
}
