/*
 * The options screen, drawn by UIManager: one row per preference that UIManager.OptionPlayerPrefsInit
 * creates, each a button whose child "label" shows the value. A click steps that value and saves
 * it at once, within what the game reads: showAd and the on/off settings toggle between 1 and 0,
 * advanced0 (the detail level that CheckFrameRate also sets) steps 0, 1, 2, and the two volumes
 * step by 0.1 from 0 to 1, then back to 0. UIManager places menus[8] per aspect ratio. It takes
 * over the shared top bar; back and Escape return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
	/// <summary>
	/// The preferences, in the order of the rows in menus.
	/// </summary>
	public static readonly string[] prefs = {
		"showAd", "advanced0", "advanced1", "advanced2", "advanced3", "advanced4", "advanced5", "advanced6",
		"sound0", "sound1", "camera0", "camera1", "camera2", "camera3", "camera4", "camera5", "camera6", "camera7", "camera8"
	};

	TopBar topBar;

	/// <summary>
	/// The rows, one per entry of prefs.
	/// </summary>
	public GameObject[] menus;

	public void DrawScreen() {
		Init();
		this.gameObject.SetActive(true);
	}

	public void Init() {
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(() => BackButton());

		for (int i = 0; i < menus.Length; i++) {
			int k = i;
			menus[i].GetComponent<Button>().onClick.RemoveAllListeners();
			menus[i].GetComponent<Button>().onClick.AddListener(() => Change(k));
			ShowValue(i);
		}
	}

	public void Change(int index) {
		MenuSndController.Instance.PlayClickSnd();
		string key = prefs[index];
		if (key.StartsWith("sound")) {
			float volume = (Mathf.RoundToInt(PlayerPrefs.GetFloat(key) * 10f) + 1) / 10f;
			PlayerPrefs.SetFloat(key, volume > 1f ? 0f : volume);
			// sound1 is the master volume, as MenuSndController applies it.
			if (key == "sound1") AudioListener.volume = PlayerPrefs.GetFloat(key);
		}
		else {
			PlayerPrefs.SetInt(key, (PlayerPrefs.GetInt(key) + 1) % (key == "advanced0" ? 3 : 2));
		}
		// The run uses UIManager.adObject while showAd is 1; it is loaded only if ads were on at start.
		if (key == "showAd" && UIManager.adObject == null) {
			AdScript.adscriptInit = true;
			MenuITS.uiManager.AdScriptInit();
		}
		ShowValue(index);
	}

	void ShowValue(int index) {
		string key = prefs[index];
		string value;
		if (key.StartsWith("sound")) {
			value = Mathf.RoundToInt(PlayerPrefs.GetFloat(key) * 100f) + "%";
		}
		else if (key == "advanced0") {
			value = new[] { "LOW", "MEDIUM", "HIGH" }[Mathf.Clamp(PlayerPrefs.GetInt(key), 0, 2)];
		}
		else {
			value = PlayerPrefs.GetInt(key) == 1 ? "ON" : "OFF";
		}
		menus[index].transform.FindChild("label").GetComponent<Text>().text = key + ": " + value;
	}

	public void BackButton() {
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
		MenuSndController.Instance.PlayClickSnd();
		MenuITS.uiManager.DrawMenu(MenuType.mainMenu);
	}

	public void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			BackButton();
		}
	}
}
