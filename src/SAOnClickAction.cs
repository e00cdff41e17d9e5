/*
 * Base for click actions: Awake hooks the subclass's OnClick to a sibling DefaultPreviewButton's
 * ActionClick, if one exists.
 */
using UnityEngine;

public abstract class SAOnClickAction : MonoBehaviour {

	void Awake() {

		DefaultPreviewButton btn =  GetComponent<DefaultPreviewButton>();

		if(btn != null) {
			btn.ActionClick +=  OnClick;
		}

	}

	protected abstract void OnClick();

}
