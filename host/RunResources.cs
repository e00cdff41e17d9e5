/*
 * The run's Resources templates: the HUD, the render camera, the game script, the camera, sky, weather and sounds.
 *
 * The HUD (the InputController template) lies far below the world, seen from above by its own
 * orthographic camera: screen right is +x and screen up is +z, and a press on the HUD casts
 * downward, away from everything else. The HUD camera draws last, so `show` gives the levers'
 * colliders through it.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class RunResources
{
	// AlertType's members, in order: the alert panels' names.
	static readonly string[] alertNames = { "upcoming_signal", "upcoming_trackchange", "speedlimit", "trainspeed", "next_station", "upcoming_speedlimit_dist", "acceleration", "upcoming_speedlimit_number" };
	static readonly string[] labels = { "SIGNAL", "TRACK CHANGE", "SPEED LIMIT", "SPEED", "NEXT STATION", "NEXT LIMIT IN", "THROTTLE", "NEXT LIMIT" };
	static readonly string[] units = { "M", "M", "\tKMPH", "\tKMPH", "M", "M", "", "" };
	static readonly string[] skies = { "sKY-01", "sKY-2", "sKY-05", "sKY-09", "sKY-11", "sKY-17", "sKY-18" };
	// PlayerTrainManager's yellow: it turns the speed red when over the limit only from this colour.
	static readonly Color readout = new Color32(255, 209, 0, 255);

	public static void Register()
	{
		EngineHost.RegisterResource("InputController", BuildInputController);
		EngineHost.RegisterResource("RenderTrainCam", BuildRenderTrainCam);
		EngineHost.RegisterResource("GameScript", () => { GameObject g = new GameObject("GameScript"); g.AddComponent<Game>(); return g; });
		EngineHost.RegisterResource("Asset0/WeatherInitialiser", () =>
		{
			GameObject g = new GameObject("WeatherInitialiser");
			WeatherInitialiser weather = g.AddComponent<WeatherInitialiser>();
			weather.nightDiffuse = new Material[0];
			weather.bounds = Roofs(g);
			weather.tree = new Material[0];
			return g;
		});
		EngineHost.RegisterResource("Asset0/UISoundObject", () =>
		{
			GameObject g = new GameObject("UISoundObject");
			g.AddComponent<UISoundManager>();
			for (int i = 0; i < 6; i++) Sound(g);
			return g;
		});
		EngineHost.RegisterResource("Asset0/Main Camera", () =>
		{
			GameObject g = Make("Main Camera", null, 0f, 5f, -10f);
			g.tag = "MainCamera";
			g.AddComponent<Camera>();
			g.AddComponent<SmoothFollow>();
			g.AddComponent<SmoothLookAt>();
			g.AddComponent<MouseOrbit>();
			// CameraControls switches it on for the cabin view only.
			g.AddComponent<CamRotate>().enabled = false;
			return g;
		});
		EngineHost.RegisterResource("Asset0/Sky", () =>
		{
			GameObject g = new GameObject("Sky");
			g.AddComponent<MeshRenderer>();
			g.AddComponent<SkyboxApplying>();
			return g;
		});
		EngineHost.RegisterResource("trainsoundmanager", () =>
		{
			GameObject g = new GameObject("trainsoundmanager");
			TrainSoundManager sounds = g.AddComponent<TrainSoundManager>();
			sounds.TrackSounds = new AudioSource[7];
			for (int i = 0; i < 7; i++) sounds.TrackSounds[i] = Sound(Make("TrackSound" + i, g));
			sounds.engine = Sound(Make("engine", g));
			sounds.brake_sound = Sound(Make("brake", g));
			HornManager horns = Make("HornManager", g).AddComponent<HornManager>();
			horns.hornSounds = new[] { Sound(horns.gameObject), Sound(horns.gameObject), Sound(horns.gameObject) };
			return g;
		});
		foreach (string sky in skies)
		{
			string name = sky;
			EngineHost.RegisterResource(name, () => new Texture2D(1024, 512) { name = name });
		}
	}

	/// The station roofs (RunScene's stations 1 to 4 at 200, 1200, …), each over a station's platforms
	/// on one side: under one the rain is shown outside.
	static GameObject[] Roofs(GameObject parent)
	{
		GameObject[] roofs = new GameObject[8];
		for (int i = 0; i < 4; i++)
		{
			float at = 200f + 1000f * i;
			roofs[2 * i] = Roof("Roof" + (i + 1) + "_Up", parent, at - 40f, 7.5f, 25f);
			roofs[2 * i + 1] = Roof("Roof" + (i + 1) + "_Down", parent, at + 40f, 27.5f, 15f);
		}
		return roofs;
	}

	static GameObject Roof(string name, GameObject parent, float x, float z, float width)
	{
		GameObject g = Make(name, parent, x, 4f, z);
		g.AddComponent<BoxCollider>().size = new Vector3(90f, 8f, width);
		return g;
	}

	static AudioSource Sound(GameObject g)
	{
		AudioSource source = g.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}

	static GameObject BuildInputController()
	{
		GameObject root = Make("InputController", null, 0f, -2000f);
		InputController input = root.AddComponent<InputController>();
		AccBrakeControls levers = root.AddComponent<AccBrakeControls>();
		PauseMenuManager pause = root.AddComponent<PauseMenuManager>();
		input.accbrakecontrols = levers;
		input.cameracontrols = root.AddComponent<CameraControls>();
		input.pauseMenuManager = pause;

		GameObject hudCamera = Make("Camera_HUD", root, 0f, 10f);
		hudCamera.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		Camera camera = hudCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 3f;
		camera.depth = 10f;
		camera.clearFlags = CameraClearFlags.Depth;
		input.Camera_HUD = camera;
		levers.Camera_HUD = camera;

		// The HUD: the levers, the side buttons and forward/reverse.
		GameObject hud = Make("HUD", root);
		pause.Hud_Component = hud;
		levers.accelerationHandle = Make("AccelerationHandle", hud, 4.3f, 0f, -1.5f);
		levers.accelerator = Lever("Accelerator", levers.accelerationHandle);
		levers.accCollider = LeverCollider("AccCollider", levers.accelerationHandle);
		levers.brakeHandle = Make("BrakeHandle", hud, -4.3f, 0f, -1.5f);
		levers.brake = Lever("Brake", levers.brakeHandle);
		levers.brakeCollider = LeverCollider("BrakeCollider", levers.brakeHandle);
		// A drag of half the screen's width gives the whole range.
		levers.accLeverFactor = 200f;
		levers.brakingFactor = 200f;

		input.SideButtonParent = Make("SideButtons", hud);
		input.SideButtonParent.AddComponent<AutoHide>();
		input.camera_btn = MakeButton("Camera", input.SideButtonParent);
		input.horn_btn = MakeButton("Horn", input.SideButtonParent);
		input.brake_btn = MakeButton("EmergencyBrake", input.SideButtonParent);
		input.cabinlight_btn = MakeButton("CabinLight", input.SideButtonParent);
		input.headlight_btn = MakeButton("HeadLight", input.SideButtonParent);
		input.fwd_rev_parent = Make("FwdRev", hud);
		input.fwd_btn = MakeButton("Forward", input.fwd_rev_parent);
		input.rev_btn = MakeButton("Reverse", input.fwd_rev_parent);

		GameObject gameMenu = Make("GameMenu", root);
		pause.gamemenu_Component = gameMenu;
		pause.pause_btn = MakeButton("Pause", gameMenu);
		pause.pauseMenu = MakeImage("PauseMenu", root).gameObject;
		pause.resume_btn = MakeButton("Resume", pause.pauseMenu);
		pause.exit_btn = MakeButton("Exit", pause.pauseMenu);
		pause.pauseMenu.SetActive(false);
		pause.RenderCam_Btn = MakeButton("RenderCam", root);
		pause.RenderCamButton = pause.RenderCam_Btn.gameObject;
		pause.no_path_message = MakeText("NoPathMessage", root, " ").gameObject;
		pause.debriefingMenu = MakeImage("DebriefingMenu", root).gameObject;
		// Wired to the running HUD's menu: the template's own PauseMenuManager never runs.
		MakeButton("OK", pause.debriefingMenu).onClick.AddListener(() => Game.inputController.pauseMenuManager.debriefingOK());
		pause.debriefingMenu.SetActive(false);

		input.loadingScreenGame = MakeImage("LoadingScreenGame", root).gameObject;
		input.loadingBannerBG = MakeImage("LoadingBannerBG", input.loadingScreenGame).gameObject;
		input.loadingText = MakeText("LoadingText", input.loadingScreenGame, "LOADING...").gameObject;

		// PlayerTrainManager places the stopper at each target station: a template of its own.
		input.stopperPrefab = new GameObject("stopper");
		input.stopperPrefab.AddComponent<MeshRenderer>();

		// Hidden while the run loads, as PauseMenuManager.Init leaves them.
		hud.SetActive(false);
		gameMenu.SetActive(false);
		pause.RenderCamButton.SetActive(false);

		MessagingSystem alerts = BuildMessagingSystem(root);
		pause.accel_percentage = alerts.text_parent[(int)AlertType.acceleration];
		// The readouts go with the rest of the HUD: hidden while the doors are open, in pause and at the end.
		pause.hudOtherObjs = new[] { alerts.gameObject };
		pause.messagemenu = BuildMessageMenu(root);
		return root;
	}

	static GameObject Lever(string name, GameObject handle)
	{
		GameObject lever = Make(name, handle);
		lever.AddComponent<MeshRenderer>();
		return lever;
	}

	static GameObject LeverCollider(string name, GameObject handle)
	{
		GameObject g = Make(name, handle);
		g.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1.6f);
		return g;
	}

	/// The alert panels, one for each AlertType, each holding its label, text and unit.
	static MessagingSystem BuildMessagingSystem(GameObject root)
	{
		MessagingSystem alerts = Make("MessagingSystem", root).AddComponent<MessagingSystem>();
		int n = alertNames.Length;
		alerts.alertText = new Text[n];
		alerts.alertLabel = new Text[n];
		alerts.alertUnit = new Text[n];
		alerts.text_parent = new GameObject[n];
		for (int i = 0; i < n; i++)
		{
			GameObject panel = Make(alertNames[i], alerts.gameObject);
			alerts.text_parent[i] = panel;
			alerts.alertLabel[i] = MakeText("label", panel, labels[i]);
			alerts.alertText[i] = MakeText("text", panel, i == 3 ? "0" : i == 6 ? "0%" : "");
			alerts.alertText[i].color = readout;
			alerts.alertUnit[i] = MakeText("unit", panel, units[i]);
			// The speed and the throttle show from the start; PlayerTrainManager and PathFound show the rest.
			panel.SetActive(i == 3 || i == 6);
		}
		GameObject signalPanel = alerts.text_parent[(int)AlertType.upcoming_signal];
		alerts.SignalDisplay = MakeImage("SignalDisplay", signalPanel).gameObject;
		alerts.SignalLight = MakeImage("SignalLight", alerts.SignalDisplay).gameObject;
		alerts.textposition = new[] { new Vector3(0f, 15f, 0f), new Vector3(0f, -15f, 0f) };
		return alerts;
	}

	/// The message board and the help arrow, which MessageSystem finds by name; returns the board.
	static GameObject BuildMessageMenu(GameObject root)
	{
		GameObject menu = Make("MessageMenu", root);
		MessageSystem messages = menu.AddComponent<MessageSystem>();
		// The board that the pause hides: MessageSystem stays active, so that a message shown before the pause still goes.
		GameObject board = Make("MessageBoard", menu);
		messages.messageBG = MakeImage("messageBG", board);
		messages.messageSymbol = MakeImage("messageSymbol", board);
		MakeText("message_Text", board);
		messages.categorySymbols = new Sprite[8];
		for (int i = 0; i < 8; i++) messages.categorySymbols[i] = Blank(((MessageSystem.categories)i).ToString());
		GameObject help = MakeImage("HelpMenu", menu).gameObject;
		MakeImage("helpArrow", Make("arrowParent", help));
		MakeImage("skipHelp", help);
		for (int i = 0; i < 10; i++) Make("arrowPos" + i, help, -500f + 100f * i, 200f);
		return board;
	}

	static GameObject BuildRenderTrainCam()
	{
		GameObject root = new GameObject("RenderTrainCam");
		Camera camera = root.AddComponent<Camera>();
		camera.depth = 5f;
		camera.clearFlags = CameraClearFlags.SolidColor;
		SmoothFollow follow = root.AddComponent<SmoothFollow>();
		follow.target = Make("RenderCamTarget", root).transform;
		follow.height = 50f;
		follow.distance = 0.1f;
		// In front of the camera, as Game's RenderCamInit places them; the colliders within its view.
		GameObject top = Make("renderTop", root, 0f, 0.404f, 0.909f);
		Make("RenderCamText", top).AddComponent<TextMesh>();
		Make("renderBottom", root, 0f, -0.541f, 0.91f);
		Make("RenderCamSwitch", root, 0f, -0.45f, 0.91f).AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.08f, 0.01f);
		Make("minimize", root, 0.8f, 0.45f, 0.91f).AddComponent<BoxCollider>().size = new Vector3(0.08f, 0.08f, 0.01f);
		return root;
	}
}

