/*
 * Caches the scene's TrackManager statically at Start for other scripts.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public static TrackManager trackManager;

	private void Start()
	{
		trackManager = GameObject.Find("TrackManager").GetComponent<TrackManager>();
	}

	private void Update()
	{
	}
}
