/*
 * Persistent back button: the first instance remembers the scene it started in and loads that
 * scene on click, and it hides its renderer and collider while that scene is showing.
 */
using UnityEngine;

public class SA_BackButton : DefaultPreviewButton {

	public static string firstLevel = string.Empty;

	void FixedUpdate() {	
		if(LevelName.Equals(firstLevel)) {		
			this.GetComponent<Renderer>().enabled = false;
			this.GetComponent<Collider>().enabled =  false;
		} else {
			this.GetComponent<Renderer>().enabled = true;
			this.GetComponent<Collider>().enabled =  true;			
		}
	}

	public string LevelName {
	
		get {	
			return Application.loadedLevelName;
		}

	}

	void GoBack() {
	
		SA_Singleton<SALevelLoader>.instance.LoadLevel(firstLevel);		
	
	}

	protected override void OnClick() {
		base.OnClick();
		GoBack ();
	}

	// Use this for initialization
	void Start () {

		// Any later instance destroys itself, so only one button survives scene loads.
		if(firstLevel != string.Empty) {
		
			Destroy(gameObject);

		} else {
		
			DontDestroyOnLoad(gameObject);

			if(firstLevel == string.Empty) {
				firstLevel = LevelName;			
			}

		}
	}	

}
