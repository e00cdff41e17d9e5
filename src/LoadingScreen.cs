/*
 * Fills the route loading panel from Game.gameData and the menu's data, then clones it into an
 * object that survives loading the chosen track scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {

	public Text fromStation;
	public Text toStation;
	public Image TrainImage;
	public Text numberofStops;
	public Image weatherImage;
	public Text time;
	public Text message;
	public GameObject loadingText;
	public GameObject randomize;
	public GameObject start;
	public void ClearScreen(){
		Destroy (this.gameObject);
	}

	public void DrawScreen(){
        Init();

        this.gameObject.SetActive(true);
        SetValues();
        // The clone is made after SetValues, so it carries the filled texts. Moving it to the
        // scene root is needed for DontDestroyOnLoad to keep it. The scene name adds the tier:
        // tier 2 loads "TrackSet2".
        GameObject t=GameObject.Instantiate (this.gameObject);
		t.transform.parent = null;
		Game.loadingScreenMenu=t;
		GameObject.DontDestroyOnLoad (t);
		AudioListener.volume=0;
		Application.LoadLevel ("TrackSet"+Game.gameData.tier);
	}

    public void Init() 
    {

        randomize.SetActive(false);
        start.SetActive(false);
    }

	public void SetValues(){
		fromStation.text = ""+MenuITS.tierData.cities[0][Game.gameData.starting_station];
		toStation.text = ""+MenuITS.tierData.cities[0][Game.gameData.ending_station];
		TrainImage.sprite = MenuITS.trainmanagerTemp.EngineList [Game.gameData.engine_id].GetComponent<TrainData> ().TrainImage;
		numberofStops.text = ""+Game.gameData.number_of_stations;
		weatherImage.sprite = MenuITS.uiManager.MenuList [(int)MenuType.quickmode].GetComponent<QuickModeMenu> ().weather_btns [Game.gameData.weather].GetComponent<Image> ().sprite;
		// Maps time codes 0 to 4 to clock text; any other value leaves the text unchanged.
		switch (Game.gameData.time) {
		case 0:
			time.text = "09:00";
			break;
		case 1:
			time.text = "12:00";
			break;
		case 2:
			time.text = "15:00";
			break;
		case 3:
			time.text = "18:00";
			break;
		case 4:
			time.text = "21:00";
			break;
		}
	}
}
