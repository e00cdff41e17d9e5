/*
 * Toggles a pause overlay against the in-game HUD and leaves the game through scene 0. Init hides
 * the panels and wires the buttons, and both the buttons and Escape go through PauseBtn, which
 * sets the pause flags, swaps which panels show and mutes or restores audio.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PauseMenuManager:MonoBehaviour{

	public bool is_pause;
	public bool debriefing;
	bool is_testing_pause = true;
	public GameObject pauseMenu;
	public Button pause_btn;
	public Button resume_btn;
	public Button exit_btn;
	public Button RenderCam_Btn;
	public GameObject Hud_Component;
	public GameObject accel_percentage;
	public GameObject no_path_message;
	public GameObject RenderCamButton;
	public GameObject gamemenu_Component;
	public GameObject messagemenu;
    public GameObject debriefingMenu;
	public GameObject[] hudOtherObjs;

	/// <summary>
	/// Static, so one pause state is shared by every instance and can be read without a reference
	/// to this component.
	/// </summary>
	public static bool isGamePause = false;
	public void Init(){
		is_pause = false;
		isGamePause = false;
		pauseMenu.SetActive (false);

		SetHudOtherObjs (false);
		Hud_Component.SetActive (false);
		RenderCamButton.SetActive (false);
		gamemenu_Component.SetActive (false);
		// Listeners are added on every call, so calling Init more than once makes one click run
		// the handler more than once.
		pause_btn.onClick.AddListener (delegate() {
			PauseBtn(true);
		});
		resume_btn.onClick.AddListener (delegate() {
			PauseBtn(false);
		});
		exit_btn.onClick.AddListener (delegate() {
			ExitBtn();
		});

	}

	public void SetHudOtherObjs(bool isActive)
	{
		for (int i = 0; i < hudOtherObjs.Length; i++)
		{
			hudOtherObjs[i].SetActive(isActive);
		}
	}

	public void PauseBtn(bool check){
		isGamePause = check;
		is_pause = check;
		pause_btn.gameObject.SetActive(!is_pause);
		pauseMenu.SetActive (is_pause);
		Hud_Component.SetActive (!is_pause);
		messagemenu.SetActive (!is_pause);
		gamemenu_Component.SetActive (!is_pause);
		SetHudOtherObjs (!is_pause);
        // Pausing changes only the flags, panels and volume; Time.timeScale is left as it is.
        AudioListener.volume = (is_pause) ? 0 : Game.masterVolume;
	}

	public void ExitBtn(){
		// Restores the volume because exiting while paused would otherwise leave audio at 0.
		AudioListener.volume = Game.masterVolume;
		Time.timeScale = 1;
		pauseMenu.SetActive (false);
		Game.loadingScreenGame.SetActive (true);
        Application.LoadLevel(0);

        	}

	public void MyUpdate(){
        // MyUpdate is not a Unity message, so Escape is read only when other code calls it each
        // frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseBtn(!is_pause);
        }
    }

    public void debriefingOK()
    {
        debriefing = false;
        RiseSdk.Instance.ShowAd("custom");
        HomeKey.handAd = true;
    }
}
