/*
 * The host's scene list and Resources templates, registered with the engine stand-in.
 */
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Pairs each scene name with the method that builds it, then registers the Resources templates
	/// that the menu and the run load.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("Menu", MenuScene.Build);
		// The run's scene is named after the track set, TrackSet0, and RunScene builds it.
		EngineHost.RegisterScene("TrackSet0", RunScene.Build);
		EngineHost.RegisterScene("AssetBundles", ToolScenes.BuildAssetBundles);
		EngineHost.RegisterScene("TrainBuilder", ToolScenes.BuildTrainBuilder);
		EngineHost.RegisterScene("Preview", ToolScenes.BuildPreview);
		EngineHost.RegisterScene("FlyCam", ToolScenes.BuildFlyCam);
		EngineHost.RegisterScene("StationFigure", ToolScenes.BuildStationFigure);
		MenuScene.RegisterResources();
		RunResources.Register();
	}
}
