/*
 * Opens and closes one car door; PlayerTrainManager adds it to the door objects and sets which way
 * the door swings and which side of the train it is on. Only the members other scripts use are
 * declared so far; the behaviour is not written yet.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
	public bool clockwise;

	public bool right;

	public void OpenDoor()
	{
	}

	public void CloseDoor()
	{
	}
}
