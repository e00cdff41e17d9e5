/*
 * The host's scene list and Resources templates, registered with the engine stand-in.
 */
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Menu", MenuScene.Build);
		EngineHost.RegisterScene("TrackSet0", RunScene.Build);
		MenuScene.RegisterResources();
		RunResources.Register();
	}
}
