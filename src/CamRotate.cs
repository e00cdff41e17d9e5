/*
 * Turns one-finger drags into a pitch and yaw for the camera it sits on, and is switched on by
 * CameraControls only for cabin view 0. Each frame, drag deltas build up in x and y, which are
 * clamped to the limits CameraControls assigns and then written as the local rotation. In view 0
 * the lower yaw limit is recomputed every frame from the cabin anchor's own yaw.
 */
using UnityEngine;



public class CamRotate : MonoBehaviour {
	public static CameraControls cameraControl;
	public float yMinLimit;
	public float yMaxLimit;
	public float xMinLimit;
	public float xMaxLimit;
	public float xSpeed = 80;
	public float ySpeed = 40;
	Touch touch;
	private float x;
	private float y;
	
	// Use this for initialization
	void Awake () {
	}
	
	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it. For example, 370 becomes 10, which is
	/// then held inside [min, max].
	/// </summary>
	float ClampAngle (float angle, float min, float max)
	{
		
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
	
	void Update ()
	{
		if (Input.touchCount == 1) {
			
			
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				// Drags only count when the pointer is in the left part of the screen, about 83
				// percent of its width.
				if (	Input.mousePosition.x < Screen.width / 1.2f) {
					touch = Input.GetTouch (0);
					
					// Yaw builds up from horizontal drag, and pitch is inverted so that dragging
					// up tilts the view down.
					x += touch.deltaPosition.x * xSpeed *0.5f* Time.fixedDeltaTime;	
					y -= touch.deltaPosition.y * ySpeed *0.5f* Time.fixedDeltaTime;						
				}
			}
		}
			
			
		if (Game.inputController.cameracontrols.CamCount == 0) {

				// The yaw floor follows the campos0 anchor. For example, an anchor yaw of 10 gives
				// a floor of -5, while the ceiling stays at the value CameraControls set.
				xMinLimit = Game.inputController.cameracontrols.train_player.transform.GetChild (0).gameObject.transform.FindChild ("campos0").transform.localEulerAngles.y - 15;
			x = ClampAngle (x, xMinLimit, xMaxLimit);
			y = ClampAngle (y, yMinLimit, yMaxLimit);
		}
		// Pitch is clamped in every view, and yaw only in view 0.
		y = ClampAngle (y, yMinLimit, yMaxLimit);
		// y is the pitch about the X axis and x is the yaw about the Y axis. Roll stays at zero.
		Quaternion rotation = Quaternion.Euler (y, x, 0);
		transform.localRotation = rotation;
	}
}
