/*
 * Camera script that turns its camera to look at target; CameraControls switches it on for the
 * signal view. Each LateUpdate the rotation closes damping times deltaTime of the gap to the
 * rotation that faces the target, so the camera follows the train without jerks.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;

	public float damping = 6f;

	void LateUpdate()
	{
		if (target == null) { return; }

		Quaternion wanted = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, wanted, damping * Time.deltaTime);
	}
}
