/*
 * Opens and closes one car door; PlayerTrainManager adds it to the door objects and sets which way
 * the door swings and which side of the train it is on. The pose the door has when the script is
 * added is its closed pose. OpenDoor swings it a quarter turn about its own up axis (clockwise seen
 * from above, or anticlockwise) over swingTime seconds, and CloseDoor swings it back.
 */
using System.Collections;
using UnityEngine;

public class DoorScript : MonoBehaviour
{
	public bool clockwise;

	public bool right;

	float swingTime = 1f;
	Quaternion closedRotation;
	Coroutine swing;

	void Awake()
	{
		closedRotation = transform.localRotation;
	}

	public void OpenDoor()
	{
		// A positive angle about up turns forward toward right, which is clockwise seen from above.
		Swing(closedRotation * Quaternion.AngleAxis(clockwise ? 90f : -90f, Vector3.up));
	}

	public void CloseDoor()
	{
		Swing(closedRotation);
	}

	void Swing(Quaternion to)
	{
		if (swing != null)
		{
			StopCoroutine(swing);
		}
		swing = StartCoroutine(SwingRoutine(to));
	}

	IEnumerator SwingRoutine(Quaternion to)
	{
		Quaternion from = transform.localRotation;
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime / swingTime;
			transform.localRotation = Quaternion.Slerp(from, to, t);
			yield return null;
		}
	}
}
