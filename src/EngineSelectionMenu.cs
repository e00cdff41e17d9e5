/*
 * The engine selection screen, drawn by UIManager, in the manner of CompartmentSelectionMenu: it
 * takes over the shared top and bottom bars, clones the current tier's engine models under
 * MenuObjects, gives each a button with its image and stands the chosen one at enginePosition with
 * its name shown. The last choice (PlayerPrefs "gamedata_engine", a button index) is preselected.
 * Select stores the engine's id in Game.gameData and opens the coach screen; back and Escape
 * return to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EngineSelectionMenu : MonoBehaviour
{
		TopBar topBar;
		BottomBar bottomBar;
		/// <summary>
		/// The tier passed to GetEngines. Init always sets it to 1, and ShowScreen reads it, so
		/// Init must come first.
		/// </summary>
		int current_screen;

		/// <summary>
		/// Index of the chosen engine, used in both engines and btns. ButtonClicked moves the
		/// engine at the old value away before it reads the new one.
		/// </summary>
		int currentBtn;
		List<GameObject> engines = new List<GameObject> ();

		/// <summary>
		/// ShowScreen gives model j the button btns[j], so a tier may have at most as many engines
		/// as there are buttons.
		/// </summary>
		public Button[] btns = new Button[5];
		public Transform enginePosition;
		public Text nameValue;

		public void Init ()
		{
				TopBarItems ();
				BottomBarItems ();
				for (int i = 0; i < btns.Length; i++) {
						// Each lambda captures its own copy j. Without it, every button would call
						// ButtonClicked with the loop's final i.
						int j = i;
						// Clearing the listeners first keeps repeated DrawScreen calls from
						// stacking handlers on the same button.
						btns [i].onClick.RemoveAllListeners ();
						btns [i].onClick.AddListener (delegate {
								ButtonClicked (j);
						});
				}
				current_screen = 1;
		}

		public void Update ()
		{
				if (Input.GetKeyUp (KeyCode.Escape)) {
						BackButton ();
				}
		}

		public void ShowScreen ()
		{
				ClearEngines ();
				List<GameObject> models = MenuITS.trainmanagerTemp.GetEngines (current_screen);

				for (int j = 0; j < models.Count; j++) {
						GameObject clone = (GameObject)Instantiate (models [j]);
						clone.transform.parent = Menu.MenuObjects.transform;
						// Clones start parked far off screen at x -1000. ButtonClicked swaps the
						// chosen one in to enginePosition.
						clone.transform.position = new Vector3 (-1000, UnityEngine.Random.Range (-1000, 1000), 0);
						clone.transform.localScale = new Vector3 (17f, 17f, 17f);
						engines.Add (clone);

						btns [j].gameObject.SetActive (true);
						btns [j].gameObject.transform.FindChild ("image").GetComponent<Image> ().sprite = models [j].GetComponent<TrainData> ().TrainImage;
				}

				for (int j = models.Count; j < btns.Length; j++) {
						btns [j].gameObject.SetActive (false);
				}
				// Clamping fits a stored index to a smaller tier. For example, a stored 4 with
				// three engines gives 2.
				currentBtn = Mathf.Clamp (PlayerPrefs.GetInt ("gamedata_engine"), 0, engines.Count - 1);
				ButtonClicked (currentBtn);
		}

		public void TopBarItems ()
		{
				topBar = MenuITS.uiManager.topBar.GetComponent<TopBar> ();
				topBar.gameObject.SetActive (true);
				topBar.back.SetActive (true);

				// The bars are shared with other screens, so any handler they left behind is
				// removed before this one is added.
				topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
				topBar.back.GetComponent<Button> ().onClick.AddListener (delegate {
						BackButton ();
				});
		}

		public void BottomBarItems ()
		{
				bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar> ();
				bottomBar.gameObject.SetActive (true);

				bottomBar.bottomBarText.gameObject.SetActive (true);
				bottomBar.bottomBarText.text = "ENGINE SELECTION";

				bottomBar.select.SetActive (true);
				bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Select";
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.AddListener (delegate {
						SelectBtn ();
				});
		}

		public void DrawScreen ()
		{
				Init ();
				ShowScreen ();
				this.gameObject.SetActive (true);
		}

		void ClearEngines ()
		{
				for (int i = 0; i < engines.Count; i++) {
						Destroy (engines [i]);
				}
				engines.Clear ();
		}

		public void ClearScreen ()
		{
				ClearEngines ();
				topBar.gameObject.SetActive (false);
				bottomBar.gameObject.SetActive (false);
				this.gameObject.SetActive (false);
		}

		public void BackButton ()
		{
				// Select and Back both strip this screen's handlers from the shared bars so the
				// next screen starts without them.
				topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				ClearScreen ();
				MenuSndController.Instance.PlayClickSnd ();
				MenuITS.uiManager.DrawMenu (MenuType.mainMenu);
		}

		public void SelectBtn ()
		{
				topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();

				// The stored game data holds the engine's TrainData id, but PlayerPrefs holds only
				// the button position within the tier.
				Game.gameData.engine_id = engines [currentBtn].GetComponent<TrainData> ().id;
				PlayerPrefs.SetInt ("gamedata_engine", currentBtn);
				ClearScreen ();
				MenuITS.uiManager.DrawMenu (MenuType.CompartmentSelectionMenu);
				MenuSndController.Instance.PlayClickSnd ();
		}

		public void ButtonClicked (int index)
		{
				MenuSndController.Instance.PlayClickSnd ();
				// On the first call from ShowScreen the old and new index can be the same, so that
				// engine is parked and then placed back.
				engines [currentBtn].transform.position = new Vector3 (-1000, UnityEngine.Random.Range (-1000, 1000), 0);
				currentBtn = index;
				engines [currentBtn].transform.position = enginePosition.position;
				for (int i = 0; i < btns.Length; i++) {
						if (i != currentBtn) {
								btns [i].GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
						} else {
								btns [i].GetComponent<Image> ().color = new Color32 (0, 255, 18, 255);
						}
				}
				nameValue.text = engines [currentBtn].GetComponent<TrainData> ().nameValue;
		}
}
