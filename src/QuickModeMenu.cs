/*
 * Quick-run setup screen: it takes over the shared top and bottom bars, lets the player step
 * departure and arrival indices through the current tier's city list, and lets them pick one time
 * button and one weather button. DrawScreen runs Init, which rebinds every button and restores the
 * last choices from PlayerPrefs, and each change is written back to PlayerPrefs at once.
 * FromUpDown and ToUpDown keep the two indices distinct and in range, and each refreshes the
 * other's arrow state. BeginBtn copies the choices into Game.gameData, builds the ordered station
 * list, unbinds the buttons and opens the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickModeMenu : MonoBehaviour {

	public TopBar topBar;
	public BottomBar bottomBar;
	
	/// <summary>
	/// Index into MenuITS.tierData.cities. Init resets it to 0 on every draw.
	/// </summary>
	public int currentTier = 0;

	// From and To
	public Text from_stop;
	public Text to_stop;
	public GameObject from_up;
	public GameObject from_down;
	public GameObject to_up;
	public GameObject to_down;

	/// <summary>
	/// Indices into the tier's city list. The stepping methods keep them different from each other
	/// and within 0..Count-1.
	/// </summary>
	public int fromValue;
	public int toValue;
	/// <summary>
	/// Distance between the two indices. For example, from 2 and to 5 gives 3, and BeginBtn turns
	/// that into a list of that many stations plus one.
	/// </summary>
	public int no_of_stopsValue;

	public GameObject[] time_btns;
	public GameObject[] weather_btns;

	public int timeValue;
	public int weatherValue;

	/// <summary>
	/// Unbinds the shared bars first so their next user does not also fire this menu's handlers,
	/// then hides everything and returns to compartment selection.
	/// </summary>
	public void BackButton() {
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();

		ClearScreen();
        MenuSndController.Instance.PlayClickSnd();
		MenuITS.uiManager.DrawMenu(MenuType.CompartmentSelectionMenu);
	}

	public void BeginBtn() {
		RiseSdk.Instance.ShowAd("custom");
		HomeKey.handAd = true;
        MenuSndController.Instance.PlayClickSnd();

		Game.gameData.tier = currentTier;

		Game.gameData.starting_station = fromValue;
		Game.gameData.ending_station = toValue;

		Game.gameData.time = timeValue;
		Game.gameData.weather = weatherValue;

		Game.gameData.stations = new int[no_of_stopsValue+1];

		// Compartments 4 and 5 get only the two end stations. Each stored entry is the city index
		// plus one.
		if (Game.gameData.compartment_id == 4 || Game.gameData.compartment_id == 5) {
			no_of_stopsValue = 1;
			Game.gameData.number_of_stations = no_of_stopsValue;
			Game.gameData.stations = new int[] { Game.gameData.starting_station+1, Game.gameData.ending_station+1 };			
		} else {
			Game.gameData.number_of_stations = no_of_stopsValue;
			Game.gameData.stations = new int[no_of_stopsValue+1];
			// Fills stops+1 entries walking from departure toward arrival, each as index plus one.
			// Example: from 2, to 5, stops 3 gives 3,4,5,6; from 5, to 2 gives 6,5,4,3, because
			// 5+2-i counts down from 6.
			for (int i = 1; i <= no_of_stopsValue+1; i++) {
				if (Game.gameData.starting_station < Game.gameData.ending_station) {
					Game.gameData.stations[i-1] = Game.gameData.starting_station+i;
				} else {
					Game.gameData.stations[i-1] = Game.gameData.starting_station+2-i;
				}
			}
		}

		// Drops every listener this menu added, so none stays live after the screen is hidden.
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		from_up.GetComponent<Button>().onClick.RemoveAllListeners();
		from_down.GetComponent<Button>().onClick.RemoveAllListeners();
		to_up.GetComponent<Button>().onClick.RemoveAllListeners();
		to_down.GetComponent<Button>().onClick.RemoveAllListeners();

		for (int i = 0; i < time_btns.Length; i++) {
			time_btns[i].GetComponent<Button>().onClick.RemoveAllListeners();
		}

		for (int i = 0; i < weather_btns.Length; i++) {
			weather_btns[i].GetComponent<Button>().onClick.RemoveAllListeners();
		}

		ClearScreen();
		MenuITS.uiManager.DrawMenu(MenuType.LoadingScreen);
	}

	public void ClearScreen() {
		topBar.gameObject.SetActive(false);
		bottomBar.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	public void DrawScreen() {
		Init();
		this.gameObject.SetActive(true);
	}

	public void Init() {
		TopBarItems();
		BottomBarItems();

		currentTier = 0;
		// Both init methods read saved values, and a missing PlayerPrefs key reads as 0.
		FromToInit();
		TimeWeatherInit();
	}

	public void TimeWeatherInit() {
		timeValue = PlayerPrefs.GetInt("gamedata_time");
		weatherValue = PlayerPrefs.GetInt("gamedata_weather");

        for (int i = 0; i < time_btns.Length; i++) {
            time_btns[i].GetComponent<Button>().onClick.RemoveAllListeners();
            // Copy of the loop index. A for loop's i is one shared variable, so a lambda capturing
            // i directly would make every button pass time_btns.Length.
            int k = i;
            time_btns[i].GetComponent<Button>().onClick.AddListener( () => SelectTime(k) );
        }

        for (int i = 0; i < weather_btns.Length; i++) {
            weather_btns[i].GetComponent<Button>().onClick.RemoveAllListeners();
            int k = i;
            weather_btns[i].GetComponent<Button>().onClick.AddListener( () => SelectWeather(k) );
        }
		
        // Applies the restored choices so the highlight matches them. This also saves them again.
        SelectTime(timeValue);
        SelectWeather(weatherValue);
	}

    public void TopBarItems() {
    	topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);

        // Remove before add: Init runs on every draw, so without this each visit would stack
        // another BackButton handler on the shared bar.
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(()=>BackButton());        
    }

    public void BottomBarItems() {
    	bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
    	bottomBar.select.SetActive(true);
    	bottomBar.bottomBarText.gameObject.SetActive(false);

        bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Begin";
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.AddListener(()=>BeginBtn());
    }
    
    public void FromToInit() {
    	fromValue = PlayerPrefs.GetInt("gamedata_from");
    	toValue = PlayerPrefs.GetInt("gamedata_to");

        from_stop.text = ""+MenuITS.tierData.cities[currentTier][fromValue];
        to_stop.text = ""+MenuITS.tierData.cities[currentTier][toValue];

        no_of_stopsValue = Mathf.Abs(fromValue - toValue);

        from_up.GetComponent<Button>().onClick.RemoveAllListeners();
        from_down.GetComponent<Button>().onClick.RemoveAllListeners();
        to_up.GetComponent<Button>().onClick.RemoveAllListeners();
        to_down.GetComponent<Button>().onClick.RemoveAllListeners();

        from_up.GetComponent<Button>().onClick.AddListener(()=>FromUpDown(1));
        from_down.GetComponent<Button>().onClick.AddListener(()=>FromUpDown(-1));
        to_up.GetComponent<Button>().onClick.AddListener(()=>ToUpDown(1));
        to_down.GetComponent<Button>().onClick.AddListener(()=>ToUpDown(-1));

        // Calling with 0 moves nothing but resolves a saved from == to collision, clamps both
        // indices and sets the arrow tints. On first run both keys read 0, so FromUpDown(0) moves
        // from to 1.
        FromUpDown(0);
        ToUpDown(0);
    }

    public void SelectTime(int time) {
    	MenuSndController.Instance.PlayClickSnd();
    	timeValue = time;
		for (int i = 0; i < time_btns.Length; i++) {
			// Only the chosen index turns green and the rest go white. An index outside the array
			// leaves all of them white but is still saved.
			if (i != time) {
				time_btns[i].gameObject.transform.FindChild("text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
			}
			else {
				time_btns[i].gameObject.transform.FindChild("text").GetComponent<Text>().color = new Color32(88, 255, 100, 255);
			}
		}

		PlayerPrefs.SetInt("gamedata_time", timeValue);
    }

    public void SelectWeather(int weather) {
    	MenuSndController.Instance.PlayClickSnd();
    	weatherValue = weather;
		for (int i = 0; i < weather_btns.Length; i++) {
			if (i != weather) {
				// Weather buttons show the choice on their parent Image rather than on a child
				// Text.
				weather_btns[i].transform.parent.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			}
			else {
				weather_btns[i].transform.parent.GetComponent<Image>().color = new Color32(88, 255, 100, 255);
			}
		}

		PlayerPrefs.SetInt("gamedata_weather", weatherValue);
    }

    public void FromUpDown(int sign) {
        MenuSndController.Instance.PlayClickSnd();
        fromValue += sign;

            			
        // Landing on toValue jumps past it in the direction of travel; if that would leave the
        // list, the step goes back instead. With 5 cities: to 2, from 1, up gives from 3; to 4,
        // from 3, up gives 4, then back to 3. Sign 0 takes the downward branch.
        if (fromValue == toValue) {
            if (sign == 1) {
                if (toValue == MenuITS.tierData.cities[currentTier].Count - 1) {
                    fromValue--;
                }
                else {
                    fromValue = toValue+1;
                }                
            }
            else {
                if (toValue == 0) {
                    fromValue++;
                }
                else {
                    fromValue = toValue-1;
                }
            }
        }
        
        // The up arrow dims (alpha 100) when no up move can succeed: at the last index, or one
        // below an arrival that sits at the last index. Values at or past the end are clamped to
        // Count-1.
        if (fromValue < MenuITS.tierData.cities[currentTier].Count - 1) {
            if (toValue == MenuITS.tierData.cities[currentTier].Count - 1) {
                if (fromValue == toValue - 1) {
                    from_up.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                }
                else {
                    from_up.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }

            }
            else {
                from_up.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }   
        }
        else {
            fromValue = MenuITS.tierData.cities[currentTier].Count - 1;
            from_up.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
        }

        // Mirror rule for down: the arrow dims at 0, or just above an arrival at 0. Negative
        // values clamp to 0.
        if (fromValue > 0) {
            if (toValue == 0) {
                if (fromValue == toValue+1) {
                    from_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                } 
                else {
                    from_down.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
            }
            else {
                from_down.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }  
        else {
            fromValue = 0;
            from_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
        }


    	no_of_stopsValue = Mathf.Abs(fromValue - toValue);

        from_stop.text = ""+MenuITS.tierData.cities[currentTier][fromValue];
        to_stop.text = ""+MenuITS.tierData.cities[currentTier][toValue];
        
        PlayerPrefs.SetInt("gamedata_from", fromValue);
        // Refreshes the arrival arrows, whose dimming depends on fromValue. Passing 0 keeps
        // ToUpDown from calling back here, which ends the mutual calls.
        if (sign != 0) ToUpDown(0);
    }

    public void ToUpDown(int sign) {
        MenuSndController.Instance.PlayClickSnd();
        toValue += sign;
    	
        // Same collision rule as FromUpDown, with the roles of the two indices swapped.
        if (fromValue == toValue) {
            if (sign == 1) {
                if (fromValue == MenuITS.tierData.cities[currentTier].Count - 1) {
                    toValue--;
                }
                else {
                    toValue = fromValue+1;
                }                
            }
            else {
                if (fromValue == 0) {
                    toValue++;
                }
                else {
                    toValue = fromValue-1;
                }
            }
        }
        
        if (toValue < MenuITS.tierData.cities[currentTier].Count - 1) {
            if (fromValue == MenuITS.tierData.cities[currentTier].Count - 1) {
                if (toValue == fromValue - 1) {
                    to_up.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                }
                else {
                    to_up.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }

            }
            else {
                to_up.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }   
        }
        else {
            toValue = MenuITS.tierData.cities[currentTier].Count - 1;
            to_up.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
        }

        if (toValue > 0) {
            if (fromValue == 0) {
                if (toValue == fromValue+1) {
                    to_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                } 
                else {
                    to_down.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
            }
            else {
                to_down.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }

        }
        else {
            toValue = 0;
            to_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
        }


        no_of_stopsValue = Mathf.Abs(fromValue - toValue);

        from_stop.text = ""+MenuITS.tierData.cities[currentTier][fromValue];
        to_stop.text = ""+MenuITS.tierData.cities[currentTier][toValue];
        
        PlayerPrefs.SetInt("gamedata_to", toValue);
        // Refreshes the departure arrows. Sign 0 stops the back-and-forth calls.
        if (sign != 0) FromUpDown(0);
    }

    public void Update() {
        // Escape, which Unity also reports for the Android back key, acts like the top bar's back
        // button.
        if (Input.GetKeyUp(KeyCode.Escape) == true) {
            BackButton();
        }
    }

}
