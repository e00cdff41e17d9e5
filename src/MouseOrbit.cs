/*
 * Camera script that orbits its camera around Target at Distance, within the x and y angle limits;
 * CameraControls sets these for its orbit views. Only the members other scripts use are declared
 * so far; the behaviour is not written yet.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform Target;

	public float Distance;

	public float xMinLimit;

	public float xMaxLimit;

	public float yMinLimit;

	public float yMaxLimit;
}
