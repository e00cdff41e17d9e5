/*
 * Camera script that orbits its camera around Target at Distance, within the x and y angle limits;
 * CameraControls sets these for its orbit views. x is the yaw and y the pitch, in degrees. They
 * start from the camera's rotation when the script is switched on; while the pointer is held, its
 * movement since the last frame turns them (dragging up lowers the pitch), and each LateUpdate
 * places the camera Distance behind Target along that rotation, looking at it.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform Target;

	public float Distance = 10f;

	public float xMinLimit = -360f;

	public float xMaxLimit = 360f;

	public float yMinLimit = -20f;

	public float yMaxLimit = 80f;

	// Degrees per pixel of pointer movement.
	float xSpeed = 0.3f;
	float ySpeed = 0.3f;
	float x;
	float y;
	bool dragging;
	Vector3 lastMouse;

	void OnEnable()
	{
		x = transform.eulerAngles.y;
		y = transform.eulerAngles.x;
		dragging = false;
	}

	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it, as CamRotate does.
	/// </summary>
	float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}

	void LateUpdate()
	{
		if (Target == null) { return; }

		if (Input.GetMouseButton(0))
		{
			if (dragging)
			{
				x += (Input.mousePosition.x - lastMouse.x) * xSpeed;
				y -= (Input.mousePosition.y - lastMouse.y) * ySpeed;
			}
			lastMouse = Input.mousePosition;
			dragging = true;
		}
		else
		{
			dragging = false;
		}

		x = ClampAngle(x, xMinLimit, xMaxLimit);
		y = ClampAngle(y, yMinLimit, yMaxLimit);

		Quaternion rotation = Quaternion.Euler(y, x, 0);
		transform.rotation = rotation;
		transform.position = Target.position - rotation * Vector3.forward * Distance;
	}
}
