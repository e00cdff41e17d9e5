/*
 * Sits on a train's engine body and turns the current speed and the throttle setting into the next
 * speed. Only the members other scripts use are declared so far; the behaviour is not written yet.
 */
using UnityEngine;

public class EnginePowerCalculation : MonoBehaviour
{
	public float calculateSpeed(float speed, float throttle)
	{
		return 0f;
	}
}
