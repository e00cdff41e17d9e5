/*
 * Scene-loading singleton that survives scene changes; loads a named scene or reloads the current
 * one.
 */
using UnityEngine;

public class SALevelLoader :  SA_Singleton<SALevelLoader> {
	Texture2D bg;

	void Awake () {
	
		DontDestroyOnLoad (gameObject);
	}

	public void LoadLevel(string name) {
		Application.LoadLevel (name);
	}

	public void Restart() {
		Application.LoadLevel (Application.loadedLevelName);
	}	
}
