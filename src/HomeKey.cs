/*
 * Keeps one instance alive across scenes, which initialises RiseSdk once. When the app resumes, it
 * waits two seconds and shows the "custom" advert, and two flags make some resumes skip the
 * advert.
 */
using UnityEngine;
using System.Collections;

public class HomeKey : MonoBehaviour {  
    public static HomeKey _instance;  
  
    private bool homeAd = false;  
    public static bool handAd = false;  
    void Awake()  
    {  
        if (_instance != null)  
        {  
            Destroy(this.gameObject);  
        }  
        else  
        {  
            _instance = this;  
            DontDestroyOnLoad(this);  
            RiseSdk.Instance.Init();  
        }  
    }  
    void OnApplicationPause(bool  pause)  
    {  
        // Starting with both flags false: the first resume sets homeAd and queues the ad, which
        // then sets handAd. The next resume only clears handAd, the one after clears homeAd, and
        // the fourth queues an ad again.
        if (!pause)//重新启动应用  
        {  
            if (handAd)  
            {  
                handAd = false;  
            }  
            else if (homeAd)  
            {  
                homeAd = false;  
            }  
            else  
            {  
                  
                homeAd = true;  
                //等待两秒后再请求广告（防止翻页时误请求弹窗广告）  
                StartCoroutine(WaitSecond());  
            }  
        }  
        else  
        {  
              
        }  
    }  
  
    IEnumerator WaitSecond()  
    {  
        yield return new WaitForSeconds(2);  
        RiseSdk.Instance.ShowAd("custom");  
        handAd = true;  
    }  

	void Update () {
		if (Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Home))
		   {
			 }
			else if(Input.GetKeyDown(KeyCode.Menu))
 			{
		    	
		    }
		  }
	}
	
}
