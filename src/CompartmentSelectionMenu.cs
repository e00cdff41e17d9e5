/*
 * Shows the coach selection screen, where the player picks a coach type and the number of cars.
 * DrawScreen calls Init, which wires the top bar, the bottom bar, the five thumbnail buttons and
 * the car-count arrows, and then ShowScreen. ShowScreen gets the compartment prefabs for
 * current_screen, clones them off camera and fills the buttons. TrainData's isLocked and
 * isDownloaded flags decide whether the bottom button shows Download, Select or nothing. The
 * chosen coach and car count are stored in PlayerPrefs; SelectBtn copies them into Game.gameData
 * and opens quick mode, and BackButton returns to engine selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CompartmentSelectionMenu : MonoBehaviour
{
		public TopBar topBar;
		public BottomBar bottomBar;
		/// <summary>
		/// Screen number passed to GetCompartments; Init sets it to 1, and NextBtn and PreviousBtn
		/// step it by one.
		/// </summary>
		public int current_screen;
		public int total_screens;

		public int maxButtons = 5;
		public Button[] btns = new Button[5];
		/// <summary>
		/// Index of the highlighted coach in compartments; totalBtns holds the last valid index.
		/// </summary>
		public int currentBtn;
		public int totalBtns;
		public Transform compartmentPosition;

		/// <summary>
		/// Holds prefabs only briefly inside ShowScreen, and the instantiated clones after that.
		/// </summary>
		public List<GameObject> compartments;
		public GameObject preview;

		public GameObject previewButton;

		public Text no_of_cars;
		public GameObject cars_up;
		public GameObject cars_down;
		public int no_of_carsValue;

		public Text nameValue;

		public Scrollbar scrollbar;

		public void Init ()
		{
				TopBarItems ();
				BottomBarItems ();
				for (int i = 0; i<5; i++) {
						// Each listener captures its own copy, so button i calls ButtonClicked
						// with i.
						int j = i;
						// Clearing listeners first keeps redraws from stacking duplicate handlers.
						btns [i].onClick.RemoveAllListeners ();
						btns [i].onClick.AddListener (delegate {
								ButtonClicked (j);
						});
				}
				preview.SetActive (false);
				current_screen = 1;
				total_screens = MenuITS.tierData.no_of_tiers;
				No_of_Cars_Init ();
				// A step of 0 clamps the stored count into the tier's range and sets both arrow
				// tints.
				CarsUpDown (0);


		}

		public void Update ()
		{
				if (Input.GetKeyUp (KeyCode.Escape)) {
						BackButton ();
				}
		}

		public void No_of_Cars_Init ()
		{
				// Returns 0 if no count has been stored yet; CarsUpDown(0) then raises it to
				// min_cars.
				no_of_carsValue = PlayerPrefs.GetInt ("gamedata_noc");
				no_of_cars.text = string.Empty + no_of_carsValue;
				cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				cars_up.GetComponent<Button> ().onClick.RemoveAllListeners ();
				cars_up.GetComponent<Button> ().onClick.AddListener (delegate {
						CarsUpDown (1);
				});

				cars_down.GetComponent<Button> ().onClick.RemoveAllListeners ();
				cars_down.GetComponent<Button> ().onClick.AddListener (delegate {
						CarsUpDown (-1);
				});
		}

		/// <summary>
		/// Steps the count, clamps it to the tier's range and saves it. With max_cars 8, pressing
		/// up at 8 gives 9, which is set back to 8 and dims the up arrow to alpha 100.
		/// </summary>
		public void CarsUpDown (int sign)
		{

				MenuSndController.Instance.PlayClickSnd ();
				no_of_carsValue += sign;
				if (no_of_carsValue < MenuITS.tierData.max_cars) {
						cars_up.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
				} else {
						no_of_carsValue = MenuITS.tierData.max_cars;
						cars_up.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				}

				if (no_of_carsValue > MenuITS.tierData.min_cars) {
						cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
				} else {
						no_of_carsValue = MenuITS.tierData.min_cars;
						cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				}
				no_of_cars.text = string.Empty + no_of_carsValue;
				PlayerPrefs.SetInt ("gamedata_noc", no_of_carsValue);
		}

		public void ShowScreen ()
		{

				// Destroys the clones left from the previous screen.
				if (compartments.Count > 0) {
						for (int i = 0; i<compartments.Count; i++) {
								Destroy (compartments [i]);
						}
						compartments.Clear ();
				}
				compartments = MenuITS.trainmanagerTemp.GetCompartments (current_screen);

				List<GameObject> clones = new List<GameObject> ();

				for (int j = 0; j <compartments.Count; j++) {
						GameObject clone = (GameObject)Instantiate (compartments [j]);
						clone.transform.parent = Menu.MenuObjects.transform;
						// Parked off camera at x = -1000 at a random height; ButtonManagement
						// later moves the selected clone into view.
						clone.transform.position = new Vector3 (-1000, UnityEngine.Random.Range (-1000, 1000), 0);
						clone.transform.localScale = new Vector3 (17f, 17f, 17f);
						clones.Add (clone);

						btns [j].gameObject.SetActive (true);
						btns [j].gameObject.transform.FindChild ("image").GetComponent<Image> ().sprite = compartments [j].GetComponent<TrainData> ().TrainImage;

				}

				// Hides the buttons that have no coach on this screen.
				for (int j = compartments.Count; j<5; j++) {
						btns [j].gameObject.SetActive (false);
				}
				// From here on the list holds clones, so later moves and Destroy calls act on
				// instances rather than prefabs.
				compartments = clones;
				currentBtn = Mathf.Clamp (PlayerPrefs.GetInt ("gamedata_coach"), 0, compartments.Count - 1);
				totalBtns = compartments.Count - 1;
				// ButtonClicked skips ButtonManagement when the index is unchanged, so it is
				// called here directly.
				ButtonClicked (currentBtn);
				ButtonManagement ();
		}

		/// <summary>
		/// A locked coach hides the bottom button. An unlocked one shows Download or Select
		/// depending on isDownloaded, and only a downloaded coach is moved into view; otherwise the
		/// preview panel is shown.
		/// </summary>
		private void ButtonManagement ()
		{
				if (compartments [currentBtn].GetComponent<TrainData> ().isLocked == false) {
						if (compartments [currentBtn].GetComponent<TrainData> ().isDownloaded == false) {
								bottomBar.select.SetActive (true);
								bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Download";
								bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
								bottomBar.select.GetComponent<Button> ().onClick.AddListener (delegate {
										DownloadPreviewBtn ();
								});
						} else {
								bottomBar.select.SetActive (true);
								bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Select";
								bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
								bottomBar.select.GetComponent<Button> ().onClick.AddListener (delegate {
										SelectBtn ();
								});
						}
				} else {
				bottomBar.select.SetActive(false);
				}
				if (compartments [currentBtn].GetComponent<TrainData> ().isDownloaded == true) {
						compartments [currentBtn].transform.position = compartmentPosition.position;
						preview.SetActive (false);
				} else {
						preview.SetActive (true);
				}

		}

		public void NextBtn ()
		{
				current_screen++;
				ShowScreen ();
		}

		public void PreviousBtn ()
		{
				current_screen--;
				ShowScreen ();
		}

		public void DownloadPreviewBtn ()
		{
				// Sets the flag on the clone's TrainData and redraws the bottom bar.
				compartments [currentBtn].GetComponent<TrainData> ().isDownloaded = true;
				ButtonManagement ();
		}

		public void PurchaseBtn ()
		{
				// Unlocks the highlighted coach and redraws the bottom bar.
				compartments [currentBtn].GetComponent<TrainData> ().isLocked = false;
				ButtonManagement ();
		}

		public void TopBarItems ()
		{
				topBar = MenuITS.uiManager.topBar.GetComponent<TopBar> ();
				topBar.gameObject.SetActive (true);
				topBar.back.SetActive (true);
		
				topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
				topBar.back.GetComponent<Button> ().onClick.AddListener (delegate {
						BackButton ();
				});
		
		}

		public void BottomBarItems ()
		{

				bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar> ();
				bottomBar.gameObject.SetActive (true);

				bottomBar.select.SetActive (false);
		
				bottomBar.bottomBarText.gameObject.SetActive (true);
				bottomBar.bottomBarText.text = "COACH SELECTION";

				previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				previewButton.GetComponent<Button> ().onClick.AddListener (delegate {
						DownloadPreviewBtn ();
				});

		}

		public void DrawScreen ()
		{
				Init ();
				ShowScreen ();
				this.gameObject.SetActive (true);
				StartCoroutine (scrollBarRoutine ());
		}

		/// <summary>
		/// Waits half a second and then adds 0.04 per frame, which reaches 1 after 25 frames.
		/// </summary>
		private IEnumerator scrollBarRoutine ()
		{
				scrollbar.value = 0f;
				yield return new WaitForSeconds (0.5f);
				while (scrollbar.value < 1f) {
						scrollbar.value += 0.04f;
						yield return null;
				}
				scrollbar.value = 1f;
		}

		/// <summary>
		/// Destroys the clones and hides both bars and this menu.
		/// </summary>
		public void ClearScreen ()
		{
				for (int i = 0; i<compartments.Count; i++) {
						Destroy (compartments [i]);
				}
				compartments.Clear ();
				topBar.gameObject.SetActive (false);
				bottomBar.gameObject.SetActive (false);
				this.gameObject.SetActive (false);
		}

		public void BackButton ()
		{

				// Removes the listeners this menu added before handing the shared bars to another
				// menu.
				topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				ClearScreen ();
				MenuSndController.Instance.PlayClickSnd ();
				MenuITS.uiManager.DrawMenu (MenuType.EngineSelectionMenu);

		}

		public void SelectBtn ()
		{
				topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();

				// Stores the selection for the game before the menu is cleared and its clones
				// destroyed.
				Game.gameData.compartment_id = compartments [currentBtn].GetComponent<TrainData> ().id;
				Game.gameData.number_of_cars = no_of_carsValue;
				ClearScreen ();
				MenuITS.uiManager.DrawMenu (MenuType.quickmode);
				MenuSndController.Instance.PlayClickSnd ();

		}

		/// <summary>
		/// Parks the previously shown clone off camera, stores the new index, highlights its button
		/// green and shows its name.
		/// </summary>
		public void ButtonClicked (int index)
		{
				MenuSndController.Instance.PlayClickSnd ();
				if (currentBtn != index) {
						compartments [currentBtn].transform.position = new Vector3 (-1000, UnityEngine.Random.Range (-1000, 1000), 0);
						currentBtn = index;
						PlayerPrefs.SetInt ("gamedata_coach", index);
						ButtonManagement ();
				}
				for (int i = 0; i<btns.Length; i++) {
						if (i != currentBtn) {
								btns [i].GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
						} else {
								btns [i].GetComponent<Image> ().color = new Color32 (0, 255, 18, 255);
						}
				}
				nameValue.text = compartments [currentBtn].GetComponent<TrainData> ().nameValue;


		}
}
