/*
 * A track signal whose state lives in actualState. After Start sets it to red, a coroutine raises
 * signalStateChangedEvent with the current state every 1.5 to 3.2 seconds, through pauses too. The
 * signal drops to red when crossedSignal finds no subscribers on its TrackItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SignalController : MonoBehaviour {

	public SignalState actualState;
	public bool isLog;
	public Direction direction;
	public List<string> trains = new List<string>();
	public TrackItem track_item;

	public delegate void SingalStateChangedDelegate(SignalState _state);
	public event SingalStateChangedDelegate signalStateChangedEvent;

	public void changeSignalState(SignalState _state,string _name = "") {
		// Train names are logged only when isLog is on and the name is non-empty; the state setter
		// never passes a name.
		if (isLog && _name != string.Empty)
			trains.Add(_name);
		actualState = _state;
	}

	IEnumerator changeState()
	{
		while (true) {
			yield return null;
			if (signalStateChangedEvent != null)
				signalStateChangedEvent (actualState);

			yield return new WaitForSeconds(Random.Range(1.5f, 3.2f));
		}
	}
	IEnumerator checkIfActive()
	{
		while (!PauseMenuManager.isGamePause) {
			yield return new WaitForSeconds (3f);
			if (track_item.getSubscribedNumber () == 0) {
				state = SignalState.Red;
			}
		}
	}

	public void crossedSignal(TrackItem train)
	{

		if (track_item.subscribed.Count == 0) {
			state = SignalState.Red;

		}
	}

	void OnDestroy(){
		StopCoroutine (changeState ());
	}

	// Use this for initialization
	void Start () {
		track_item = GetComponent<TrackItem> ();
		state = SignalState.Red;
		StartCoroutine(changeState());
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Green goes through changeSignalState, and other values are stored directly; neither path
	/// raises the event.
	/// </summary>
	public SignalState state
	{
		get { return actualState; }
		set {
			if (value == SignalState.Green)
				changeSignalState (value);
			else
				actualState = value; }

	}
}
