/*
 * The tools' scenes, each loaded with `load NAME`: "AssetBundles" (the bundle list comes from the
 * file named by --assets), "TrainBuilder" (the run's models and walkers, read from the TrainManager
 * template), "Preview" (the preview buttons, the back button and the UI sizers), "FlyCam" (a camera
 * flying round waypoints) and "StationFigure" (a figure keyed by 0 to 3, a measured model and its
 * shadow).
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class ToolScenes
{
	/// The file named by --assets: the XML of AssetType[] the AssetBundles scene's AssetsManager starts from.
	public static string AssetsFile;

	public static void BuildAssetBundles()
	{
		Make("Main Camera", null, 0f, 1f, -10f).AddComponent<Camera>().tag = "MainCamera";
		AssetsManager manager = Make("AssetsManager").AddComponent<AssetsManager>();
		manager.localXML = AssetsFile == null ? AssetsManager.Serialize(new AssetType[0]) : File.ReadAllText(AssetsFile);
		Make("WrapperClass").AddComponent<WrapperClass>().assMan = manager;
	}

	/// The builder's spawner takes the lists of the TrainManager template's TrainSpawner; one button
	/// an engine (Engine1, …) and one a coach (Coach1, …).
	public static void BuildTrainBuilder()
	{
		Make("Main Camera", null, 0f, 10f, -40f).AddComponent<Camera>().tag = "MainCamera";
		TrainSpawner template = Resources.Load<GameObject>("TrainManager").GetComponentInChildren<TrainSpawner>();
		TrainSpawner spawner = Make("TrainSpawner").AddComponent<TrainSpawner>();
		spawner.indian_train_engines = template.indian_train_engines;
		spawner.indian_train_compart = template.indian_train_compart;
		spawner.indian_last_compart = template.indian_last_compart;
		spawner.Engine = template.Engine;
		spawner.Compartment = template.Compartment;
		GameObject spline = Make("testingspline");
		spline.AddComponent<CurvySpline>();
		Make("CP000", spline);
		Make("CP001", spline, 300f);

		selecting_train builder = Make("selecting_train").AddComponent<selecting_train>();
		GameObject canvas = Make("Canvas");
		canvas.AddComponent<Canvas>();
		for (int i = 0; i < spawner.indian_train_engines.Length; i++)
		{
			int n = i;
			MakeButton("Engine" + (i + 1), canvas).onClick.AddListener(() => builder.selecting_engine(n));
		}
		for (int i = 0; i < spawner.indian_train_compart.Length; i++)
		{
			int n = i;
			MakeButton("Coach" + (i + 1), canvas).onClick.AddListener(() => builder.selecting_compartment(n));
		}
	}

	/// Preview buttons (a box with a renderer and a collider) in front of the camera, the back
	/// button among them, and a UI panel and a title that size with the screen width.
	public static void BuildPreview()
	{
		Make("Main Camera", null, 0f, 1f, -10f).AddComponent<Camera>().tag = "MainCamera";
		Box("BackButton", -4f).AddComponent<SA_BackButton>();
		PreviewButton("LoadFlyCam", -2f).AddComponent<SALoadedSceneOnClick>().levelName = "FlyCam";
		PreviewButton("OpenUrl", 0f).AddComponent<SAOpenUrlOnClick>().url = "http://127.0.0.1/";
		SASendMessageOnClick restart = PreviewButton("Restart", 2f).AddComponent<SASendMessageOnClick>();
		restart.Reciver = SA_Singleton<SALevelLoader>.instance.gameObject;
		restart.MethodName = "Restart";

		GameObject canvas = Make("Canvas");
		canvas.AddComponent<Canvas>();
		// As recorded in the editor: a 200 x 100 panel at (50, 20) on a screen 1000 wide.
		SA_UIWidthDependence panel = MakeImage("Panel", canvas).gameObject.AddComponent<SA_UIWidthDependence>();
		panel.InitialRect = new Rect(50f, 20f, 200f, 100f);
		panel.InitialScreen = new Rect(0f, 0f, 1000f, 600f);
		GameObject title = Make("Title", null, 0f, 3f);
		title.AddComponent<MeshRenderer>();
		title.AddComponent<XScaleModifayer>();
	}

	static GameObject Box(string name, float x)
	{
		GameObject g = Make(name, null, x, -2f);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<BoxCollider>();
		return g;
	}

	static GameObject PreviewButton(string name, float x)
	{
		GameObject g = Box(name, x);
		g.AddComponent<DefaultPreviewButton>();
		return g;
	}

	/// A camera with FlyCam, and WaypointCam, whose transforms (its own and its children's) are the
	/// waypoints: the corners of a square 60 wide.
	public static void BuildFlyCam()
	{
		GameObject camera = Make("Main Camera", null, 0f, 10f, -40f);
		camera.AddComponent<Camera>().tag = "MainCamera";
		camera.AddComponent<FlyCam>();
		GameObject waypoints = Make("WaypointCam", null, -30f, 10f, -30f);
		waypoints.AddComponent<WaypointCam>();
		Make("Waypoint1", waypoints, 60f);
		Make("Waypoint2", waypoints, 60f, 0f, 60f);
		Make("Waypoint3", waypoints, 0f, 0f, 60f);
	}

	/// A station figure whose animation the keys 0 to 3 pick, and a model 16 long that measures itself;
	/// a light casts the model's shadow (CreateShadow on layer 9, InitShadow naming the model).
	public static void BuildStationFigure()
	{
		Make("Main Camera", null, 0f, 1f, -10f).AddComponent<Camera>().tag = "MainCamera";
		GameObject figure = Make("stationMaster");
		figure.AddComponent<Animator>();
		figure.AddComponent<AnimatorAccess>();
		GameObject model = Make("Model", null, 0f, 0f, 5f);
		model.transform.localScale = new Vector3(16f, 4f, 3f);
		model.AddComponent<MeshRenderer>();
		model.AddComponent<meshlength>();
		model.layer = 9;
		GameObject light = Make("Directional Light", null, 0f, 10f);
		light.transform.localEulerAngles = new Vector3(60f, 30f, 0f);
		light.AddComponent<Light>();
		CreateShadow shadow = light.AddComponent<CreateShadow>();
		shadow.areaB = light.transform;
		shadow.shadowDrawLayer = 1 << 9;
		light.AddComponent<InitShadow>().train = model;
	}
}
