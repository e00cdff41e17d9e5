/*
 * Scene 0, "Menu": the objects the menu scripts look up by name and by field, with each screen's
 * controls built and wired as a scene would wire them (blank placeholder art), and the Resources
 * templates the menu loads: "TrainManager" and "Asset0/AdObject".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class MenuScene
{
	static readonly string[] times = { "Morning", "Noon", "Evening", "Sunset", "Night" };
	static readonly string[] weathers = { "Sunny", "Hazy", "Foggy", "Rainy", "Thunderstorm" };

	public static void Build()
	{
		GameObject scene = Make("MenuScene");
		Make("MenuITS", scene).AddComponent<MenuITS>();
		Make("MenuInstantiator", scene).AddComponent<MenuInstantiator>();
		Make("Main Camera", null, 0f, 1f, -10f).AddComponent<Camera>().tag = "MainCamera";
		// The selection screens clone their previews under MenuObjects and stand the chosen one here.
		Transform previewPosition = Make("PreviewPosition", Make("MenuObjects")).transform;

		MenuSndController sound = Make("MenuSndController").AddComponent<MenuSndController>();
		sound.clickSource = Make("ClickSound", sound.gameObject).AddComponent<AudioSource>();
		sound.bgSource = Make("BackgroundMusic", sound.gameObject).AddComponent<AudioSource>();
		Make("HomeKey").AddComponent<HomeKey>();
		Make("TierData").AddComponent<TierData>();
		Make("BaseData").AddComponent<BaseData>();
		BuildTrains();

		GameObject canvas = Make("mainCanvas");
		canvas.AddComponent<Canvas>();
		UIManager ui = Make("UIManager").AddComponent<UIManager>();
		ui.MenuList = new GameObject[10];
		BuildMainMenu(AddScreen<MainMenu>(ui, MenuType.mainMenu, canvas));
		EngineSelectionMenu engines = AddScreen<EngineSelectionMenu>(ui, MenuType.EngineSelectionMenu, canvas);
		engines.btns = Choices("Engine", engines.gameObject);
		engines.nameValue = MakeText("EngineName", engines.gameObject);
		engines.enginePosition = previewPosition;
		BuildCoachMenu(AddScreen<CompartmentSelectionMenu>(ui, MenuType.CompartmentSelectionMenu, canvas), previewPosition);
		BuildRouteMenu(AddScreen<QuickModeMenu>(ui, MenuType.quickmode, canvas));
		OptionsMenu options = AddScreen<OptionsMenu>(ui, MenuType.optionsMenu, canvas);
		options.menus = new GameObject[OptionsMenu.prefs.Length];
		for (int i = 0; i < options.menus.Length; i++)
		{
			options.menus[i] = MakeButton(OptionsMenu.prefs[i], options.gameObject).gameObject;
			MakeText("label", options.menus[i]);
		}
		BuildLoadingScreen(AddScreen<LoadingScreen>(ui, MenuType.LoadingScreen, canvas));

		TopBar top = Make("topBar", canvas).AddComponent<TopBar>();
		top.back = MakeButton("Back", top.gameObject).gameObject;
		BottomBar bottom = Make("bottomBar", canvas).AddComponent<BottomBar>();
		bottom.select = MakeButton("Select", bottom.gameObject).gameObject;
		MakeText("label", bottom.select, "Select");
		bottom.bottomBarText = MakeText("bottomBarText", bottom.gameObject);
		ui.topBar = top.gameObject;
		ui.bottomBar = bottom.gameObject;
		ui.commonItems = Make("commonItems", canvas);
		ui.msbottomBar = Make("msbottomBar", canvas);
		ui.bannerbg = MakeImage("bannerbg", canvas).gameObject;
	}

	public static void RegisterResources()
	{
		EngineHost.RegisterResource("TrainManager", () =>
		{
			GameObject manager = new GameObject("TrainManager");
			manager.AddComponent<TrainManager>();
			RunScene.BuildTrains(Make("TrainSpawner", manager).AddComponent<TrainSpawner>());
			return manager;
		});
		EngineHost.RegisterResource("Asset0/AdObject", () =>
		{
			GameObject ad = new GameObject("AdObject");
			ad.AddComponent<AdScript>();
			return ad;
		});
	}

	/// A screen object under the canvas, in UIManager's MenuList at its MenuType.
	static T AddScreen<T>(UIManager ui, MenuType type, GameObject canvas) where T : Component
	{
		T screen = Make(typeof(T).Name, canvas).AddComponent<T>();
		ui.MenuList[(int)type] = screen.gameObject;
		return screen;
	}

	/// The engine and coach models the selection screens clone, kept under an inactive holder as a
	/// scene keeps prefabs out of sight. All are on tier 1, the screens' first; ids are list indices.
	static void BuildTrains()
	{
		TrainManagerTemp trains = Make("TrainManagerTemp").AddComponent<TrainManagerTemp>();
		GameObject models = Make("Models", trains.gameObject);
		models.SetActive(false);
		trains.EngineList = new List<GameObject>();
		trains.CompartmentList = new List<GameObject>();
		for (int i = 0; i < 3; i++) trains.EngineList.Add(Model("Engine", i, models));
		for (int i = 0; i < 5; i++) trains.CompartmentList.Add(Model("Coach", i, models));
	}

	static GameObject Model(string kind, int id, GameObject parent)
	{
		TrainData data = Make(kind + "Model" + (id + 1), parent).AddComponent<TrainData>();
		data.id = id;
		data.tier = 1;
		data.nameValue = kind.ToUpper() + " " + (id + 1);
		data.TrainImage = Blank(kind + (id + 1));
		data.isDownloaded = true;
		data.gameObject.AddComponent<trainRotation>();
		return data.gameObject;
	}

	/// Five choice buttons, NAME1 to NAME5, each with a child "image".
	static Button[] Choices(string name, GameObject parent)
	{
		Button[] buttons = new Button[5];
		for (int i = 0; i < 5; i++)
		{
			buttons[i] = MakeButton(name + (i + 1), parent);
			MakeImage("image", buttons[i].gameObject);
		}
		return buttons;
	}

	/// A hidden popup, NAMEMenu, with its NAMEYes and NAMENo buttons wired to yes and no.
	static GameObject Popup(string name, GameObject parent, out Button yes, out Button no, UnityEngine.Events.UnityAction onYes, UnityEngine.Events.UnityAction onNo)
	{
		GameObject popup = MakeImage(name + "Menu", parent).gameObject;
		yes = MakeButton(name + "Yes", popup);
		no = MakeButton(name + "No", popup);
		if (onYes != null) yes.onClick.AddListener(onYes);
		if (onNo != null) no.onClick.AddListener(onNo);
		popup.SetActive(false);
		return popup;
	}

	static void BuildMainMenu(MainMenu menu)
	{
		GameObject m = menu.gameObject;
		string[] names = { "InstantMode", "QuickMode", "Store", "Options" };
		for (int i = 0; i < 4; i++) menu.btns[i] = MakeButton(names[i], m);
		// MainMenu wires the exit popup's buttons itself.
		menu.exitMenu = Popup("Exit", m, out menu.exit_yes, out menu.exit_no, null, null);
		menu.enjoyMenu = Popup("Enjoy", m, out menu.enjoy_yes, out menu.enjoy_no, menu.enjoyPopYes, menu.enjoyPopNo);
		// The scene keeps the enjoy popup showing when it loads; its answers open the others.
		menu.enjoyMenu.SetActive(true);
		menu.rateMenu = Popup("Rate", m, out menu.rate_yes, out menu.rate_no, menu.ratePopYes, menu.ratePopNo);
		menu.suggestionMenu = Popup("Suggestion", m, out menu.sugg_yes, out menu.sugg_no, menu.suggestPopYes, menu.suggestPopNo);
	}

	static void BuildCoachMenu(CompartmentSelectionMenu menu, Transform previewPosition)
	{
		GameObject m = menu.gameObject;
		menu.btns = Choices("Coach", m);
		menu.compartments = new List<GameObject>();
		menu.compartmentPosition = previewPosition;
		// There is one tier of coaches, so there is no other page to turn to: the arrows stay hidden.
		Button previous = MakeButton("Previous", m), next = MakeButton("Next", m);
		previous.onClick.AddListener(menu.PreviousBtn);
		next.onClick.AddListener(menu.NextBtn);
		previous.gameObject.SetActive(false);
		next.gameObject.SetActive(false);
		menu.cars_up = MakeButton("CarsUp", m).gameObject;
		menu.cars_down = MakeButton("CarsDown", m).gameObject;
		menu.no_of_cars = MakeText("NumberOfCars", m);
		menu.nameValue = MakeText("CoachName", m);
		menu.preview = MakeImage("PreviewPanel", m).gameObject;
		menu.previewButton = MakeButton("Preview", menu.preview).gameObject;
		menu.scrollbar = Make("Scrollbar", m).AddComponent<Scrollbar>();
	}

	static void BuildRouteMenu(QuickModeMenu menu)
	{
		GameObject m = menu.gameObject;
		menu.from_stop = MakeText("FromStop", m);
		menu.to_stop = MakeText("ToStop", m);
		menu.from_up = MakeButton("FromUp", m).gameObject;
		menu.from_down = MakeButton("FromDown", m).gameObject;
		menu.to_up = MakeButton("ToUp", m).gameObject;
		menu.to_down = MakeButton("ToDown", m).gameObject;
		menu.time_btns = new GameObject[times.Length];
		for (int i = 0; i < times.Length; i++)
		{
			menu.time_btns[i] = MakeButton(times[i], m).gameObject;
			MakeText("text", menu.time_btns[i], times[i].ToUpper());
		}
		// Each weather button sits in a frame whose Image shows the choice; the loading screen shows its sprite.
		menu.weather_btns = new GameObject[weathers.Length];
		for (int i = 0; i < weathers.Length; i++)
			menu.weather_btns[i] = MakeButton(weathers[i], MakeImage("Weather" + weathers[i], m).gameObject).gameObject;
	}

	static void BuildLoadingScreen(LoadingScreen screen)
	{
		GameObject s = screen.gameObject;
		screen.fromStation = MakeText("FromStation", s);
		screen.toStation = MakeText("ToStation", s);
		screen.TrainImage = MakeImage("TrainImage", s);
		screen.numberofStops = MakeText("NumberOfStops", s);
		screen.weatherImage = MakeImage("WeatherImage", s);
		screen.time = MakeText("Time", s);
		screen.message = MakeText("Message", s);
		screen.loadingText = MakeText("LoadingText", s, "LOADING...").gameObject;
		screen.randomize = MakeImage("Randomize", s).gameObject;
		screen.start = MakeImage("Start", s).gameObject;
	}
}
