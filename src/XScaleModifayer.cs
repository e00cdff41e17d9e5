/*
 * Rescales the object so the width from PreviewScreenUtil.getObjectBounds becomes XMaxSize percent
 * of the screen width. Example: screen 1000 and XMaxSize 10 give a target of 100, so a width of
 * 200 halves localScale. With scaleDownOnly set, narrower objects are left alone. The scaling
 * repeats every FixedUpdate unless calulateStartOnly is set.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {

	public float XMaxSize = 10.0f;
	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;

	void Awake () {
		Calculate();
	}


	public void Calculate(){

		Rect myRect = PreviewScreenUtil.getObjectBounds(this.gameObject);
		float XmaxsSizeLocal = (Screen.width/100f) * XMaxSize;

		if(myRect.width >= XmaxsSizeLocal || !scaleDownOnly){
		var ScaleFactor =  XmaxsSizeLocal / myRect.width;

		this.transform.localScale =  this.transform.localScale * ScaleFactor;
		}
	}

	void FixedUpdate () {
		if(!calulateStartOnly){
		Calculate();
		}
	}
}
