/*
 * Scene "TrackSet0": the run's track and the objects the run's scripts look up.
 */
using UnityEngine;

public static class RunScene
{
	public static void Build()
	{
	}
}
