/*
 * The run's Resources templates: the HUD, the render camera, the game script, the camera, sky, weather and sounds.
 */
using UnityEngine;

public static class RunResources
{
	public static void Register()
	{
	}
}
