/*
 * Camera script that turns its camera to look at target; CameraControls switches it on for the
 * signal view. Only the members other scripts use are declared so far; the behaviour is not
 * written yet.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
}
