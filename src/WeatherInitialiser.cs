/*
 * Sets up sky, lighting, fog and rain for the weather and time chosen in Game.gameData. Start
 * launches the Init coroutine, which waits until the camera clone, the sky clone, Rain and Storm
 * all exist. Init then loads the sky textures, finds the scene lights and objects, and runs
 * weatherInit followed by timeInit. For rain (3) or storm (4), weatherInit raises rainDomeFlag.
 * Update turns that flag into one boundCheck loop, which every 0.2 seconds shows the rain effect
 * outside the bounds boxes and the rainOutside object inside them.
 */
using UnityEngine;
using System.Collections;

public class WeatherInitialiser : MonoBehaviour {

	public Shader shader1;
    public Shader shader2;
    public Material[] nightDiffuse;
    public int weatherIndex;
    public int timeIndex;
    private Camera mainCamera;
    public GameObject Sky;
    Material type1;
    Material type4;
    Material type5;
    public GameObject Rain;
    public GameObject Storm;
    private GameObject NightLight;
    private bool rainDomeFlag;
    public GameObject[] bounds;
    public static GameObject rainOutside;
    public static Light dirLight;
    public Material[] tree;
    public Texture2D[] weather_texture = new Texture2D[7];
	
	/// <summary>
	/// Checks one bound per frame while the camera is outside it, and stops at the first box that
	/// contains the camera.
	/// </summary>
	System.Collections.IEnumerator boundCheck()
    {
    	int boundState = 0;

        for(int j = 0;j<bounds.Length;j++){
        	if(bounds[j].GetComponent<BoxCollider>().bounds.Contains(mainCamera.transform.position)){
        		boundState = 1;
        		break;
        	}
        	yield return null;

        }
        // Inside a box the camera uses rainOutside; outside every box it gets the full rain or
        // storm effect.
        if(boundState==1){
        	staticRain();
        }else if(boundState==2){
        	staticRain();
        }else{
        	dynamicRain();
        }
        yield return new WaitForSeconds(0.2f);
        // Restarts itself after the wait, so a single chain keeps running. Update starts it only
        // once because it clears rainDomeFlag.
        StartCoroutine(boundCheck());
    }
	
	/// <summary>
	/// Acts only when the effect is inactive, so the repeated 0.2-second calls do not keep toggling
	/// objects. Weather other than 3 or 4 changes nothing.
	/// </summary>
	void dynamicRain(){
		if (weatherIndex == 3) {
			if (!Rain.activeInHierarchy) {	
				Rain.SetActive(true);
				rainOutside.SetActive(false);
			}
		} else if (weatherIndex == 4) {
			if (!Storm.activeInHierarchy) {	
				Storm.SetActive(true);
				rainOutside.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Night materials start on shader2 here; timeInit switches them to shader1 only for time index
    /// 4.
    /// </summary>
    IEnumerator Init(){
    	for(int i =0; i<nightDiffuse.Length;i++){
        	nightDiffuse[i].shader = shader2;
        }

		rainDomeFlag = false;
		while(GameObject.Find("Main Camera(Clone)") ==null){
			yield return null;
		}
		while(GameObject.Find("Sky(Clone)") ==null){
			yield return null;
		}
		// Rain and Storm are inspector fields, so this waits until they are assigned.
		while(Rain ==null || Storm == null){
			yield return null;
		}
		Sky = GameObject.Find("Sky(Clone)");
		// Slot 6 is the night sky used by timeInit; weatherInit picks among slots 0–5.
		weather_texture[0] = (Texture2D)Resources.Load("sKY-01");
        weather_texture[1] = (Texture2D)Resources.Load("sKY-2");
        weather_texture[2] = (Texture2D)Resources.Load("sKY-05");
        weather_texture[3] = (Texture2D)Resources.Load("sKY-09");
        weather_texture[4] = (Texture2D)Resources.Load("sKY-11");
        weather_texture[5] = (Texture2D)Resources.Load("sKY-17");
        weather_texture[6] = (Texture2D)Resources.Load("sKY-18");
        Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(255, 255, 255, 255);

		weatherIndex = Game.gameData.weather;
        timeIndex = Game.gameData.time;
        // If any named object is missing, the rest of the lookups in this block are skipped, but
        // weatherInit and timeInit still run. Start's own try covers only the part of Init before
        // its first yield.
        try {
            RenderSettings.ambientLight = new Color32(100, 100, 100, 255);
            mainCamera = GameObject.Find("Main Camera(Clone)").GetComponent<Camera>();
            NightLight = GameObject.Find("NightLight");
            NightLight.SetActive(false);
            dirLight = GameObject.Find("Sun").GetComponent<Light>();
            dirLight.color = new Color32(255, 255, 255, 255);
            dirLight.GetComponent<Lightning>().enabled = false;
            rainOutside = GameObject.Find("RainOutside");
            rainOutside.SetActive(false);
        } catch (System.Exception e) {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
        weatherInit();
        // timeInit runs second, so at night it overrides the sky texture, background colour and
        // light intensity that weatherInit set.
        timeInit();
    }
	void Start () {
		try {
			StartCoroutine(Init());
        } catch (System.Exception e) {
            FeatureManager.handleException(e.StackTrace.ToString());
        }

	}


	/// <summary>
	/// Mirror of dynamicRain: it switches off an active Rain or Storm and shows rainOutside
	/// instead.
	/// </summary>
	void staticRain(){
        if (weatherIndex == 3) {
            if (Rain.activeInHierarchy) {
            	Rain.SetActive(false);
				rainOutside.SetActive(true);
            }
        } else if (weatherIndex == 4) {
            if (Storm.activeInHierarchy) {
            	Storm.SetActive(false);
				rainOutside.SetActive(true);
            }
        }
    }

    void timeInit(){
    		dirLight.color = new Color32(255, 255, 255, 255);

		RenderSettings.ambientLight = new Color32(100, 100, 100, 255);
    	try{
	        if (timeIndex == 0) {
	            dirLight.transform.localEulerAngles = new Vector3(45, 0, 0);
	            dirLight.intensity = 0.12f;
	        } else if (timeIndex == 1) {
	            dirLight.transform.localEulerAngles = new Vector3(70, 0, 0);
	            dirLight.intensity = 0.2f;
	        } else if (timeIndex == 2) {
	            dirLight.transform.localEulerAngles = new Vector3(135, 0, 0);
	            dirLight.intensity = 0.21f;
	        } else if (timeIndex == 3) {
	            dirLight.transform.localEulerAngles = new Vector3(180, 0, 0);
	            dirLight.intensity = 0.13f;
	            // Only clear weather at sunset gets the warm ambient colour; other weather keeps
	            // grey 100.
	            if (weatherIndex == 0)
	            {
	                RenderSettings.ambientLight = new Color32(212, 167, 100, 255);
	            }
	        }

	    	if(weatherIndex==1 || weatherIndex==3 || weatherIndex == 4){
	    		dirLight.intensity = 0.07f;
	    	}

	        // Night swaps shader, ambient, sky texture and background colour, and lights
	        // NightLight.
	        if (timeIndex == 4)
            {
                for (int i = 0; i < nightDiffuse.Length; i++)
                {
                    nightDiffuse[i].shader = shader1;
                }

                NightLight.SetActive(true);
                RenderSettings.ambientLight = new Color32(25, 25, 25, 255);
                Sky.renderer.materials[0].mainTexture = weather_texture[6];
                Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(11, 13, 12, 5);
                dirLight.intensity = 0;
                if(weatherIndex==2)
                {
                    // Fog itself is turned on in weatherInit for weather 2; at night only its
                    // colour is darkened here.
                    RenderSettings.fogColor = new Color32(15, 15, 15, 255);
                }

            }
        } catch (System.Exception e) {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
    }
	
	// Update is called once per frame
	void Update () {
		// rainDomeFlag is set only by weatherInit for rain or storm, so this starts boundCheck at
		// most once per raise.
		try {
			if(rainDomeFlag){
				rainDomeFlag=false;
        		StartCoroutine(boundCheck());
			}
        } catch (System.Exception e) {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
	}
	
	/// <summary>
	/// For clear weather the sky texture depends on the time index. Clear weather at time 4 matches
	/// no branch here and gets its sky from timeInit. Fog (2) keeps the current sky and only
	/// enables fog.
	/// </summary>
	void weatherInit(){

        if (weatherIndex == 0 && timeIndex == 0)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[0];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(139, 164, 199, 5);
        }
        else if (weatherIndex == 0 && timeIndex == 1)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[4];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(119, 153, 188, 5);
        }
        else if (weatherIndex == 0 && timeIndex == 2)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[3];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(121, 155, 201, 5);
        }
        else if (weatherIndex == 0 && timeIndex == 3)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[2];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(161, 93, 48, 5);
        }
        else if (weatherIndex == 1)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[1];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(115, 115, 115, 5);
        }
        else if (weatherIndex == 2)
        {
            RenderSettings.fog = true;
            RenderSettings.fogDensity = 0.01f;
        }
        else if (weatherIndex == 3)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[5];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(122, 122, 133, 5);
            Rain.SetActive(true);
            Rain.GetComponent<AudioSource>().Play();
            // Raising the flag makes the next Update start boundCheck.
            rainDomeFlag = true;
        }
        else if (weatherIndex == 4)
        {
            Sky.renderer.materials[0].mainTexture = weather_texture[5];
			Game.RenderTrainCam.GetComponent<Camera>().backgroundColor = new Color32(122, 122, 133, 5);
            Storm.SetActive(true);
            Storm.GetComponent<AudioSource>().Play();
            rainDomeFlag = true;
            // Only a storm enables the Lightning component on the sun, which Init had disabled.
            dirLight.GetComponent<Lightning>().enabled = true;
        }

    }

}
