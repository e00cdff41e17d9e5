/*
 * Sits on a train's engine body and turns the current speed and the throttle setting into the next
 * speed, in km/h. At full throttle the engine gains acceleration km/h each second from a standstill,
 * and the gain shrinks in proportion as the speed nears topSpeed, so the engine never pushes past
 * it. PlayerTrainManager takes drag and brakes off the result.
 */
using UnityEngine;

public class EnginePowerCalculation : MonoBehaviour
{
	public float topSpeed = 160f;

	public float acceleration = 8f;

	public float calculateSpeed(float speed, float throttle)
	{
		// For example, at 80 of 160 km/h with throttle 0.5 the gain is 8 * 0.5 * 0.5 = 2 km/h a second.
		float pull = 1f - speed / topSpeed;
		if (pull > 0f)
		{
			speed += acceleration * throttle * pull * Time.deltaTime;
		}
		return speed;
	}
}
