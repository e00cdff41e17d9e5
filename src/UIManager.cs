using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    public static AdScript adObject; // AdScript attached to the object
    public GameObject[] MenuList; //Drag and drop all the scripts/classes in inspector which you want to load in menu
    public MenuType currentMenu; // Current menu
    public MenuType previousMenu; // Previous menu (to navigate to previous menu)
    public GameObject topBar;
    public GameObject bottomBar;
    public GameObject commonItems;
    public GameObject msbottomBar;
    public GameObject bannerbg;
    public GameObject optionbotton;

    public void AdScriptInit()
    {
    	if(AdScript.adscriptInit)
    	{
    		AdScript.adscriptInit = false;
    		if(PlayerPrefs.GetInt("showAd")==1)
    		{
    			GameObject adObjectClone = (GameObject) GameObject.Instantiate(Resources.Load("Asset" + Menu.level + "/AdObject"));
        		GameObject.DontDestroyOnLoad(adObjectClone);
        		adObject = adObjectClone.GetComponent<AdScript>();
    		}
    	}
    	else
    	{
    		if(PlayerPrefs.GetInt("showAd")==1)
    		{
    			adObject.bannerRefresh=false;
    			adObject.bannerHide();
    		}
    	}
    }

    public void AspectRatioInit(){
    	float aspect = Camera.main.aspect;

    	if(aspect<1.34f){ //4:3
    		topBar.GetComponent<RectTransform>().localPosition = new Vector3(0,175,0);
    		bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(0,-190,0);
    		msbottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-11,-665,0);
    		bannerbg.GetComponent<RectTransform>().localScale = new Vector3(26.62683f, 14.46229f, 1.351616f);
    		bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(363,-2,0);
    		optionbotton.transform.localPosition = new Vector3(0,180,0);
    	}else if(aspect<1.51f){  //3:2
    		topBar.GetComponent<RectTransform>().localPosition = new Vector3(0,100,0);
    		bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(0,-100,0);
    		msbottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-11,-587,0);
    		bannerbg.GetComponent<RectTransform>().localScale = new Vector3(23.68636f, 12.86518f, 1.202353f);
    		bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(216,-2,0);
    		optionbotton.transform.localPosition = new Vector3(0,100,0);
    	}else if(aspect<1.61f){ //16:10
    		topBar.GetComponent<RectTransform>().localPosition = new Vector3(0,60,0);
    		bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(0,-68,0);
    		msbottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-11,-547,0);
    		bannerbg.GetComponent<RectTransform>().localScale = new Vector3(22.301f, 12.112f, 1.132f);
    		bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(147,2,0);
    		optionbotton.transform.localPosition = new Vector3(0,59,0);
    	}else{ // 16:9
    		topBar.GetComponent<RectTransform>().localPosition = new Vector3(0,0,0);
    		bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(0,-11,0);
    		msbottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-11,-487,0);
    		bannerbg.GetComponent<RectTransform>().localScale = new Vector3(20.012f, 10.86f, 1.015f);
    		bannerbg.GetComponent<RectTransform>().localPosition = new Vector3(30.35f,2,0);
    		optionbotton.transform.localPosition = new Vector3(0,0,0);
    	}

    	
    }

    public void DrawMenu(MenuType menuType)
    {
      

        previousMenu = currentMenu;
        currentMenu = menuType;
        switch (menuType)
        {
            case MenuType.mainMenu:
                MenuList[(int)menuType].GetComponent<MainMenu>().DrawScreen();
                break;
            case MenuType.EngineSelectionMenu:
                MenuList[(int)menuType].GetComponent<EngineSelectionMenu>().DrawScreen();
                break;
            case MenuType.CompartmentSelectionMenu:
            	MenuList[(int)menuType].GetComponent<CompartmentSelectionMenu>().DrawScreen();
            	break;
            case MenuType.quickmode:
            	MenuList[(int)menuType].GetComponent<QuickModeMenu>().DrawScreen();
            	break;
            case MenuType.optionsMenu:
                MenuList[(int)menuType].GetComponent<OptionsMenu>().DrawScreen();
                break;
            case MenuType.LoadingScreen:
                MenuList[(int)menuType].GetComponent<LoadingScreen>().DrawScreen();
                break;
        }

    }

    public void Init()
    {
		#if UNITY_ANDROID
		SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode ();
		#endif
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		optionbotton = MenuList[(int)MenuType.optionsMenu].GetComponent<OptionsMenu>().menus[8].gameObject; 
    	OptionPlayerPrefsInit();
    	AdScriptInit();

        for (int i = 0; i < MenuList.Length; i++)
        {
            if (MenuList[i] != null)
            {
                MenuList[i].SetActive(false);
            }
        }
        topBar.SetActive(false);
        bottomBar.SetActive(false);
        commonItems.SetActive(false);
        DrawMenu(MenuType.mainMenu);
    }

    public void OptionPlayerPrefsInit()
    {
    	if(!PlayerPrefs.HasKey("initPref1"))
    	{
			PlayerPrefs.SetInt("initPref1",1);
			PlayerPrefs.SetInt("showAd",1);	//1:Yes 0:No;
			PlayerPrefs.SetInt("advanced0", 1);	//1:ON 0:OFF;
			PlayerPrefs.SetInt("advanced1", 0);	//1:ON 0:OFF;
			PlayerPrefs.SetInt("advanced2", 1);	//1:ON 0:OFF;
			PlayerPrefs.SetInt("advanced3", 0);	//1:ON 0:OFF;
			PlayerPrefs.SetInt("advanced4", 0);	//1:ON 0:OFF;
			PlayerPrefs.SetInt("advanced5", 0);	//1:ON 0:OFF;
			PlayerPrefs.SetInt("advanced6", 0);	//1:ON 0:OFF;
			PlayerPrefs.SetFloat("sound0", 0.7f);
			PlayerPrefs.SetFloat("sound1", 0.7f);
			for(int i = 0; i<9 ;i++)
			{
				PlayerPrefs.SetInt("camera"+i, 1);
			}
			PlayerPrefs.SetInt("gamedata_weather", 0); //0:SUNNY 1:HAZY 2:FOGGY 3:RAINY 4:THUNDERSTORM
			PlayerPrefs.SetInt("gamedata_time", 0); //0:MORNING 1:NOON 2:EVENING 3:SUNSET 4:NIGHT
			PlayerPrefs.SetInt("gamedata_from", 0); //0:MUMBAI;
			PlayerPrefs.SetInt("gamedata_to", 3);
			PlayerPrefs.SetInt("gamedata_engine", 0); //0:WAP4;
			PlayerPrefs.SetInt("gamedata_coach", 0); //0:ICF;
			PlayerPrefs.SetInt("gamedata_noc", 4);
    	}
    }
}
