/*
 * On Awake, stores this object's own Transform and its children's in the static waypoints. While
 * draw is set, the editor draws a solid radius-1 sphere and a wire radius-6 sphere at each one.
 */
using UnityEngine;

public class WaypointCam : MonoBehaviour {

	public static Transform[] waypoints ;

	public Color WaypointsColor = Color.red;

	public bool draw = true;

	void Awake (){
		waypoints = gameObject.GetComponentsInChildren<Transform>();
	}

	void OnDrawGizmos()
	{
		if(draw){
			waypoints = gameObject.GetComponentsInChildren<Transform>();

			foreach(Transform tr in waypoints) {
				Gizmos.color = WaypointsColor;
				Gizmos.DrawSphere(tr.position, 1);
				Gizmos.color = WaypointsColor;
				Gizmos.DrawWireSphere(tr.position, 6);
			}
		}
	} 
}
