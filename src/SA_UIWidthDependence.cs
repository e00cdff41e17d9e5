/*
 * Scales a RectTransform so its width keeps the share of screen width it had in the editor, with
 * height and anchored position scaled to match. In edit mode, Update records the current rect and
 * screen as the reference, unless KeepRatioInEdiotr is set; then it previews the scaling and locks
 * the rect. In play mode, Awake applies it once, and Update reapplies it each frame unless
 * CaclulcateOnlyOntStart is set.
 */
using UnityEngine;

[RequireComponent (typeof(RectTransform))]
[ExecuteInEditMode]
public class SA_UIWidthDependence : MonoBehaviour {

	private RectTransform _rect;
	
	public bool KeepRatioInEdiotr;
	public bool CaclulcateOnlyOntStart;


	public Rect InitialRect = new Rect ();

	[HideInInspector]
	public Rect InitialScreen = new Rect();


	public RectTransform rect { 
		get {
			if(_rect == null) {
				_rect = gameObject.GetComponent<RectTransform>();
			}

			return _rect;
		} 
	}


	/// <summary>
	/// Example: a reference screen 1000 wide and a rect of 200x100 at x 50 give a width ratio of 5.
	/// On a 1500-wide screen, the width becomes 300, the height 150 and x 75.
	/// </summary>
	public void ApplyTransformation() {
			float screenWidthRatio = InitialScreen.width / InitialRect.width;
			float screenHeightRatio = InitialRect.height / InitialRect.width;

			float width = Screen.width / screenWidthRatio;
			float height = width * screenHeightRatio;
			

			float yr = InitialRect.y / InitialRect.height;
			float xr = InitialRect.x / InitialRect.width;

			float y = height * yr;
			float x = width * xr;

			rect.anchoredPosition = new Vector2(x, y);
			rect.sizeDelta = new Vector2(width, height);
	}


	void Awake() {
		if(Application.isPlaying) {
			ApplyTransformation();
		}
	}

	void OnDestroy() {
		if(_rect != null) _rect.hideFlags = HideFlags.None;
	}
	
	void Update () {
		if (!Application.isPlaying) {
			if(!KeepRatioInEdiotr) {
				InitialRect = new Rect(rect.anchoredPosition.x, rect.anchoredPosition.y, rect.rect.width, rect.rect.height);
				InitialScreen = new Rect(0,0, (float) Screen.width, (float) Screen.height);
				rect.hideFlags = HideFlags.None;
			} else {			
				ApplyTransformation();
				rect.hideFlags = HideFlags.NotEditable;
			}
		} else {
			if(!CaclulcateOnlyOntStart) {
				ApplyTransformation();
			}
		}
	}

}
