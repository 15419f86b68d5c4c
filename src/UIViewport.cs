/*
 * Each frame, places this camera's viewport over the on-screen rectangle between two markers seen
 * through the source camera, and scales its orthographic size to the rectangle's height.
 */
using UnityEngine;

// Fits this camera's viewport between two world-space markers seen through a source camera.

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
		mCam = camera;
		// Falls back to the main camera when no source camera is assigned.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom edge comes from bottomRight. For a 1000×500
			// screen with the markers at (100,400) and (300,100), the rect is x 0.1, y 0.2, width
			// 0.2 and height 0.6.
			Rect viewRect = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height,
				(bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);

			float size = fullSize * viewRect.height;

			// Values are written only when they have changed.
			if (viewRect != mCam.rect) mCam.rect = viewRect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
