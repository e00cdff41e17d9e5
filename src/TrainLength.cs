/*
 * Length data on an engine or car body. TrainManager sets the two wheel positions and the offset
 * from length, and spaces the controllers along the spline with them. coachType tells passenger
 * from goods; TrainManager picks the end car from indian_last_compart[coachType - 1].
 */
using UnityEngine;

public class TrainLength : MonoBehaviour
{
	public enum CoachType
	{
		engine = 0,
		passenger = 1,
		goods = 2
	}

	public float length;

	public float wheel_pos1;

	public float wheel_pos2;

	public float offset;

	public CoachType coachType;
}
