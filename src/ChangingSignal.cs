/*
 * Drives a trackside lamp from a signal's state changes. Start subscribes changeSignal to the
 * SignalController event on the linked signal object. Each change then shows either the
 * SignalGreen or the SignalRed child renderer and hides the other.
 */
using UnityEngine;
public class ChangingSignal : MonoBehaviour {
	public GameObject signalitem ;
	SignalState current_state;
	
	public void changeSignal(SignalState _state){
		// Repeated states are ignored, so the renderers are only touched when the state actually
		// changes.
		if(_state!=current_state){
			current_state=_state;
			if(_state==SignalState.Green){
				transform.FindChild("SignalGreen").renderer.enabled=true;
				transform.FindChild("SignalRed").renderer.enabled=false;
			}
			if(_state==SignalState.Red){
				transform.FindChild("SignalGreen").renderer.enabled=false;
				transform.FindChild("SignalRed").renderer.enabled=true;
			}
		}
	}
	// Use this for initialization
	void Start () {
		signalitem.GetComponent<SignalController> ().signalStateChangedEvent += changeSignal;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
