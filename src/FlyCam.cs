/*
 * Steers its object around the shared WaypointCam.waypoints list each frame. It turns gradually
 * toward the current waypoint and keeps moving forward along its own facing. Once it comes within
 * magnitudeMax of that waypoint it moves on to the next one, wrapping back to the first.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour
{
	private int currentWaypoint;
	public float rotateSpeed = 1f;
	public float moveSpeed = 10f;
	public float magnitudeMax = 10f;

	private void Update()
	{
		if (WaypointCam.waypoints.Length > 0)
		{
			// This is the waypoint in local space, so its magnitude includes the object's own
			// scale.
			Vector3 localPosition = base.transform.InverseTransformPoint(new Vector3(WaypointCam.waypoints[currentWaypoint].position.x, WaypointCam.waypoints[currentWaypoint].position.y, WaypointCam.waypoints[currentWaypoint].position.z));
			Vector3 position = new Vector3(WaypointCam.waypoints[currentWaypoint].position.x, WaypointCam.waypoints[currentWaypoint].position.y, WaypointCam.waypoints[currentWaypoint].position.z);
			Quaternion newRot = Quaternion.LookRotation(position - base.transform.position);
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, newRot, Time.deltaTime * rotateSpeed);
			Vector3 forward = base.transform.TransformDirection(Vector3.forward);
			base.transform.position += forward * moveSpeed * Time.deltaTime;
			if (localPosition.magnitude < magnitudeMax)
			{
				currentWaypoint++;
				if (currentWaypoint >= WaypointCam.waypoints.Length)
				{
					currentWaypoint = 0;
				}
			}
		}
	}
}
