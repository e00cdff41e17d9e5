/*
 * Runs the main menu screen. DrawScreen calls Init, which rebinds the four menu buttons and the
 * exit-confirm buttons, and then shows the screen. A click goes through ButtonClicked, which
 * clears this screen, fills Game.gameData in instant mode and asks the UI manager to draw the next
 * menu. is_exitMenu is the shared state: while the exit popup is up, menu buttons are ignored, and
 * a second Exitmenu call quits. The enjoy, rate and suggestion popups lead into each other through
 * their yes and no handlers.
 */
using UnityEngine;
using System;

public class MainMenu : MonoBehaviour
{
	public TopBar topBar;
	public GameObject exitMenu;
	public GameObject rateMenu;
	public GameObject enjoyMenu;
	public GameObject suggestionMenu;
	public UnityEngine.UI.Button exit_yes;
	public UnityEngine.UI.Button exit_no;
	public UnityEngine.UI.Button rate_yes;
	public UnityEngine.UI.Button rate_no;
	public UnityEngine.UI.Button enjoy_yes;
	public UnityEngine.UI.Button enjoy_no;
	public UnityEngine.UI.Button sugg_yes;
	public UnityEngine.UI.Button sugg_no;
	/// <summary>
	/// True while the exit confirmation popup is showing; ButtonClicked ignores menu buttons while
	/// it is set.
	/// </summary>
	bool is_exitMenu;
	/// <summary>
	/// Indexed by ButtonType: element 0 is instant mode through element 3, options.
	/// </summary>
	public UnityEngine.UI.Button[] btns = new UnityEngine.UI.Button[4];

	public void Init(){
		is_exitMenu = false;
		exitMenu.SetActive (false);

		TopBarItems ();

		// Copying ch into index gives each listener its own value; a C# for variable is shared
		// across iterations, so capturing ch directly would pass 4 to every handler.
		for (int ch = 0; ch < 4; ch++) {
			int index = ch;
			// Init runs on every DrawScreen, so old listeners are removed first to keep a click
			// from firing a handler more than once.
			btns [ch].onClick.RemoveAllListeners ();
			btns [ch].onClick.AddListener (
				delegate {
					ButtonClicked (index);
				}
			);
		}

		// exit menu
		exit_yes.onClick.RemoveAllListeners ();
		exit_yes.onClick.AddListener(
			delegate{
				ExitYes();
			}
		);

		exit_no.onClick.RemoveAllListeners ();
		exit_no.onClick.AddListener (
			delegate{
				ExitNo();
			}
		);
	}

	void Update(){
		if (Input.GetKeyUp (KeyCode.Escape)) {
			RiseSdk.Instance.OnExit();
		}

	}


	public enum ButtonType
	{
		instantmode = 0,
		quickmode,
		store,
		options,
	}

	/// <summary>
	/// The first call opens the exit popup; a call while it is already open quits the application.
	/// </summary>
	public void Exitmenu(){

		if (!is_exitMenu) {
			is_exitMenu = true;
			exitMenu.SetActive (true);
		} else {
			Application.Quit();
		}
	}

	public void ExitYes(){
		Application.Quit();
	}

	public void ExitNo(){
		is_exitMenu = false;
		exitMenu.SetActive (false);
	}

	public void TopBarItems(){
		// Reaches the top bar through the static UI manager, so MenuITS.uiManager must be set
		// before this runs.
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar> ();
		topBar.gameObject.SetActive (false);
		topBar.back.SetActive (false);
	}

	public void DrawScreen(){
		Init ();
		gameObject.SetActive(true);
	}

	public void ClearScreen(){
		topBar.gameObject.SetActive (false);
		gameObject.SetActive (false);

		RiseSdk.Instance.CloseBanner ();

	}

	/// <summary>
	/// Picks a random run: two different stations from 0 to 3, engine 0 to 2, compartment 0 to 4,
	/// and 4 up to max_cars cars (the int upper bound of Random.Range is exclusive, hence the +1).
	/// Time is rerolled while it is 4, and weather while it is 3 or 4.
	/// </summary>
	public void InstantMode(){
		Game.gameData.tier = 0;
		int from_station = UnityEngine.Random.Range (0, 4);
		int to_station = UnityEngine.Random.Range (0, 4);
		while (to_station == from_station) {
			to_station = UnityEngine.Random.Range (0, 4);
		}
		Game.gameData.starting_station = from_station;
		Game.gameData.ending_station = to_station;
		Game.gameData.engine_id = UnityEngine.Random.Range (0,3);
		Game.gameData.compartment_id = UnityEngine.Random.Range (0,5);
		Game.gameData.number_of_cars = UnityEngine.Random.Range (4, MenuITS.tierData.max_cars + 1);
		Game.gameData.time = UnityEngine.Random.Range (0, MenuITS.uiManager.MenuList [(int)MenuType.quickmode].GetComponent<QuickModeMenu> ().time_btns.Length);
		while (Game.gameData.time == 4) {
			Game.gameData.time = UnityEngine.Random.Range (0, MenuITS.uiManager.MenuList [(int)MenuType.quickmode].GetComponent<QuickModeMenu> ().time_btns.Length);
		}
		Game.gameData.weather = UnityEngine.Random.Range (0, MenuITS.uiManager.MenuList [(int)MenuType.quickmode].GetComponent<QuickModeMenu> ().weather_btns.Length);
		while (Game.gameData.weather == 3 || Game.gameData.weather == 4) {
			Game.gameData.weather = UnityEngine.Random.Range (0, MenuITS.uiManager.MenuList [(int)MenuType.quickmode].GetComponent<QuickModeMenu> ().weather_btns.Length);
		}

		// stations holds 1-based station numbers from start to end inclusive. Example: from 1 to 3
		// gives [2,3,4]; from 3 to 1 gives [4,3,2] through from+2-i.
		int no_of_stations = Mathf.Abs (from_station - to_station);

		// These compartments get a direct two-stop list with no stations in between.
		if (Game.gameData.compartment_id == 4 || Game.gameData.compartment_id == 5) {
			no_of_stations = 1;
			Game.gameData.number_of_stations = no_of_stations;
			Game.gameData.stations = new int[2];
			Game.gameData.stations [0] = from_station + 1;
			Game.gameData.stations [1] = to_station + 1;
		} else {
			Game.gameData.number_of_stations = no_of_stations;
			Game.gameData.stations = new int[no_of_stations + 1];
			for (int i = 1; i <= no_of_stations + 1; i++) {
				if (Game.gameData.starting_station < to_station) {
					Game.gameData.stations [i - 1] = from_station + i;
				} else {
					Game.gameData.stations [i - 1] = from_station + 2 - i;
				}
			}
		}
	}

	// Fired events
	public void ButtonClicked(int index){
		MenuSndController.Instance.PlayClickSnd ();

		// Menu buttons do nothing while the exit popup is open.
		if (!is_exitMenu) {
			switch (index) {
			case (int)ButtonType.instantmode:
				// clear current scene
				ClearScreen ();
				InstantMode ();
				MenuITS.uiManager.DrawMenu (MenuType.LoadingScreen);
				RiseSdk.Instance.ShowAd ("custom");
				HomeKey.handAd = true;
				break;
			case (int)ButtonType.quickmode:
				ClearScreen ();
				MenuITS.uiManager.DrawMenu (MenuType.EngineSelectionMenu);
				RiseSdk.Instance.ShowAd ("custom");
				HomeKey.handAd = true;
				break;
			// Store only hides the main menu; no other menu is drawn.
			case (int)ButtonType.store:
				ClearScreen ();
				break;
			case (int)ButtonType.options:
				ClearScreen ();
				MenuITS.uiManager.DrawMenu (MenuType.optionsMenu);
				RiseSdk.Instance.ShowAd ("custom");
				HomeKey.handAd = true;
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Answers to the enjoy popup: yes opens the rate popup, no opens the suggestion popup.
	/// </summary>
	public void enjoyPopYes(){
		enjoyMenu.SetActive(false);
		rateMenu.SetActive(true);
	}
	public void enjoyPopNo(){
		enjoyMenu.SetActive(false);
		suggestionMenu.SetActive(true);
	}
	public void suggestPopYes(){
		suggestionMenu.SetActive (false);
		FeatureManager.SendEmail (1);
	}
	public void suggestPopNo(){
		suggestionMenu.SetActive (false);
	}
	public void ratePopYes(){
		rateMenu.SetActive(false);
		// Opens the rating link that AdScript.game selects from AdScript.rateIt.
		Application.OpenURL (AdScript.rateIt [AdScript.game]);
	}
	public void ratePopNo(){
		rateMenu.SetActive (false);
	}
}
