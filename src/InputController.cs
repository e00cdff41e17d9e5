using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml.Serialization;

public class InputController : MonoBehaviour
{
    public Button camera_btn;
    public Button horn_btn;
    public Button brake_btn;
    public Button cabinlight_btn;
    public Button headlight_btn;
    public Button fwd_btn, rev_btn;
    public GameObject fwd_rev_parent;

    public AccBrakeControls accbrakecontrols;
    public CameraControls cameracontrols;
    public PauseMenuManager pauseMenuManager;

    private bool isReverse;

    public GameObject stopperPrefab;
    public GameObject stopper;
    public GameObject SideButtonParent;


    public bool cablightcheck;
    public bool headlightcheck;

    public GameObject loadingScreenGame = null;
    public GameObject loadingBannerBG = null;
    public GameObject loadingText = null;
    public Text logtext;

    public CheckFrameRate checkframerate;

    public static int aspectRatio = 0;

    public Camera Camera_HUD;

    public GameObject textBottom;

    public void Init()
    {
        if (PlayerPrefs.GetInt("showAd") == 1)
        {
            StartCoroutine(UIManager.adObject.Init());
        }
        AspectRatioInit();
        cameracontrols.Init();
        accbrakecontrols.Init();
        pauseMenuManager.Init();

        camera_btn.onClick.AddListener(() => { this.CameraBtnFunc(); });
        horn_btn.onClick.AddListener(() => { this.HornBtnFunc(); });
        brake_btn.onClick.AddListener(() => { this.EmergencyBrakeBtnFunc(); });
        cabinlight_btn.onClick.AddListener(() => { this.CabinlLightBtnFunc(); });
        headlight_btn.onClick.AddListener(() => { this.HeadLightBtnFunc(); });
        fwd_btn.onClick.AddListener(() => { this.FwdRevBtnFunc(); });
        rev_btn.onClick.AddListener(() => { this.FwdRevBtnFunc(); });
        //Drawing Fwd button
        fwd_btn.gameObject.SetActive(false);
        rev_btn.gameObject.SetActive(true);


        isReverse = false;

        logtext = GameObject.Find("logtext").GetComponent<UnityEngine.UI.Text>();

        Game.loadingScreenGame = loadingScreenGame;
        Game.loadingScreenGame.SetActive(false);

        stopper = (GameObject)GameObject.Instantiate(stopperPrefab);

        RiseSdk.Instance.ShowBanner(3);
    }

    void OnDestroy()
    {
        RiseSdk.Instance.CloseBanner();
    }

    public void CameraBtnFunc()
    {
        cameracontrols.NextCamera();
    }

    public void HornBtnFunc()
    {
        Game.playerTrainManager.soundManager.soundHorn(Game.gameData.engine_id);
    }

    public void EmergencyBrakeBtnFunc()
    {
        if (Game.inputController.accbrakecontrols.accCounter != 0 && PlayerTrainManager.speed > 10)
        {
            if (PlayerTrainManager.Accelsimple == 0)
            {
                Game.inputController.accbrakecontrols.accCounter = 0;
                Game.inputController.accbrakecontrols.autoShaftMovement();
            }
            else
            {
                Game.inputController.accbrakecontrols.accCounter = 0;
                Game.inputController.accbrakecontrols.brakeCounter = 100;

                Game.inputController.accbrakecontrols.autoShaftMovement();
            }
            Game.playerTrainManager.messageSystem.messageQueue(12);
        }
    }

    public bool CabinlLightBtnFunc()
    {
        cablightcheck = !cablightcheck;
        CameraControls.cabinLight.SetActive(cablightcheck);
        if (cablightcheck)
        {
            cabinlight_btn.GetComponent<Image>().color = new Color32(29, 206, 59, 255);
        }
        else
        {
            cabinlight_btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        return cablightcheck;
    }

    public bool HeadLightBtnFunc()
    {
        headlightcheck = !headlightcheck;
        CameraControls.ultralightBeam.SetActive(headlightcheck);
        CameraControls.headLight.SetActive(headlightcheck);
        if (headlightcheck)
        {
            headlight_btn.GetComponent<Image>().color = new Color32(29, 206, 59, 255);
        }
        else
        {
            headlight_btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        return headlightcheck;
    }

    public void FwdRevBtnFunc()
    {
        Game.playerTrainManager.trainController.reverseTrain();
        isReverse = !isReverse;
        if (isReverse)
        {

            fwd_btn.gameObject.SetActive(true);

            rev_btn.gameObject.SetActive(false);

        }
        else
        {

            fwd_btn.gameObject.SetActive(false);

            rev_btn.gameObject.SetActive(true);
        }
    }

    public void FwdRevBtnTrainHalt(bool check)
    {
        if (check)
        {
            fwd_rev_parent.SetActive(true);
            if (isReverse)
            {
                fwd_btn.gameObject.SetActive(true);

                rev_btn.gameObject.SetActive(false);

            }
            else
            {
                fwd_btn.gameObject.SetActive(false);

                rev_btn.gameObject.SetActive(true);
            }
        }
        else
        {
            fwd_rev_parent.SetActive(false);
        }
    }

    public void MyUpdate()
    {
        accbrakecontrols.MyUpdate();
        pauseMenuManager.MyUpdate();
    }

    void LateUpdate()
    {

    }

    #region AutoFit

    public void AspectRatioInit()
    {
        float aspect = Camera.main.aspect;
        if (aspect < 1.34f)
        {
            aspectRatio = 0;
            Camera_HUD.orthographicSize = 4f;
        }
        else if (aspect < 1.51f && aspect >= 1.34f)
        {
            aspectRatio = 1;
            Camera_HUD.orthographicSize = 3.55f;
        }
        else if (aspect < 1.61f && aspect >= 1.51f)
        {
            aspectRatio = 2;    //Aspect Ration 16:10
            Camera_HUD.orthographicSize = 3.33f;
        }
        else
        {
            aspectRatio = 3;
            Camera_HUD.orthographicSize = 3f;
        }
    }
    #endregion
}
