/*
 * Drives an AI train from its engine walker and records the engine and car ids the train was built
 * from. Each frame it sets the train's speed (km/h, as the player's) and moves it with MyUpdate,
 * placing the walkers only while soundActive: while the train is near the player's or shown in the
 * waiting view (PhysicalPosition parks its bodies out of sight otherwise). With a route it runs up
 * to the speed limit ahead, slows to 30 for a track changer it takes, and brakes to a stop short of
 * a red signal, an item another train holds, a track changer not switched for it, another train and
 * its target station; without one it stands until its TrainPathFinder finds one. At its target it
 * waits, takes the next station on in its direction (turning round at a terminus), leaves its
 * reservations and looks for its next route.
 */
using System.Collections;
using UnityEngine;

public class AITrainManager : MonoBehaviour
{
	public int train_id;

	public int no_of_compartments;

	public int[] compartment_id;

	public bool soundActive;

	public AIState state = AIState.stop;

	public float speed;

	/// <summary>
	/// km/h a second, as the player's full brake.
	/// </summary>
	public float braking = 7f;

	/// <summary>
	/// km/h across a track changer (MessageSystem's message 27).
	/// </summary>
	public float changer_speed = 30f;

	public float halt_seconds = 10f;

	/// <summary>
	/// Within this distance of the player's train it is near it.
	/// </summary>
	public float near_distance = 1200f;

	/// <summary>
	/// How far short of a signal, a held item or another train it stops.
	/// </summary>
	public float margin = 10f;

	TrainController train;

	TrackItem me;

	EnginePowerCalculation power;

	/// <summary>
	/// The speed limit it runs under: the last one it has seen ahead, at first the changer speed.
	/// </summary>
	float limit;

	bool halting;

	float approach;

	/// <summary>
	/// Walker units a second in one km/h, as PlayerTrainManager.ApplySpeeds has it.
	/// </summary>
	const float units_per_kmph = 0.205f;

	void Start ()
	{
		train = GetComponent<TrainController> ();
		me = GetComponent<TrackItem> ();
		power = transform.GetChild (0).GetComponent<EnginePowerCalculation> ();
		limit = changer_speed;
	}

	void Update ()
	{
		if (PauseMenuManager.isGamePause) {
			return;
		}
		// PlayerTrainManager sets soundActive for the train the waiting view shows; it holds while the view is open.
		soundActive = Vector3.Distance (train.current_track.Interpolate (train.current_position), Game.player.transform.position) < near_distance
			|| (soundActive && Game.RenderTrainCam.activeInHierarchy);

		float allowed = 0f;
		if (train.pathFinder.selected_path != null) {
			allowed = allowedSpeed ();
		}
		if (speed > allowed) {
			speed = allowed;
			state = AIState.slow;
		} else if (speed < allowed) {
			speed = Mathf.Min (power.calculateSpeed (speed, 1f), allowed);
			state = AIState.run;
		} else {
			state = AIState.maintain;
		}
		if (speed == 0f) {
			state = AIState.stop;
		} else if (train.checkIfConnectingSpline ()) {
			state = AIState.inTrackchanger;
		} else if (allowed == approach) {
			state = AIState.approchingTrackchanger;
		}

		train.current_speed = (train.direction == Direction.forward ? speed : -speed) * units_per_kmph;
		train.MyUpdate (soundActive);
	}

	/// <summary>
	/// The speed (km/h) it may run at here: the speed limit, slowing for the next one and for a track
	/// changer it takes, and the braking curve to the nearest point of its route where it must stop.
	/// </summary>
	float allowedSpeed ()
	{
		float next = -10f;
		if (train.is_item_exist [(int)TrackItemType.speedlimit]) {
			int[] limits = train.track_item [(int)TrackItemType.speedlimit].GetComponent<SpeedLimitController> ().speedlimit;
			int here = train.direction == Direction.forward ? 0 : 1;
			if (limits [here] != -10) {
				limit = limits [here];
				next = limits [1 - here];
			}
		}
		float allowed = limit;
		if (next != -10f && next < limit) {
			allowed = Mathf.Min (allowed, curve (Mathf.Abs (train.track_item [(int)TrackItemType.speedlimit].track_position - train.current_position), next));
		}
		if (train.checkIfConnectingSpline ()) {
			allowed = Mathf.Min (allowed, changer_speed);
		}

		approach = -1f;
		PathFinderState waiting = PathFinderState.running;
		float stop = Mathf.Infinity, ahead = trainAhead ();
		PathType route = train.pathFinder.selected_path;
		CurvySpline track = train.current_track;
		float at = train.current_position, run = 0f;
		int i = 0;
		if (train.is_connecting_spline) {
			// On a connector: on to the checkpoint it leaves it by.
			while (i < route.path.Count && route.path [i].transform.parent != track.transform) {
				i++;
			}
			while (i + 1 < route.path.Count && route.path [i + 1].transform.parent == track.transform) {
				i++;
			}
			if (i < route.path.Count) {
				run = route.path [i].name == "CP000" ? at : track.Length - at;
				track = route.path [i].connected_track;
				at = route.path [i].track_position;
			}
			i++;
		}
		for (; i < route.path.Count && run < Mathf.Min (stop, ahead); i++) {
			TrackItem item = route.path [i];
			Direction d = route.directions [i].direction;
			if (item.connected_track != track || (d == Direction.forward ? item.track_position < at : item.track_position > at)) {
				continue;
			}
			run += Mathf.Abs (item.track_position - at);
			at = item.track_position;
			bool held = item.getSubscribedNumber () > 0 && item.getSubscribedItem (0) != me;
			if (item.trackItemType == TrackItemType.trackchange) {
				ConnectingTrack connector = item.transform.parent.GetComponent<ConnectingTrack> ();
				held = held && !connector.compareWithFirstElement (me, item);
				if (!held && d == connector.directionCompatible [item.name == "CP000" ? 0 : 1] && connector.switchTracks != connector.getSwitchState (me)) {
					waiting = PathFinderState.track_change_stop;
					stop = Mathf.Min (stop, run - margin);
					break;
				}
				if (!held && i + 1 < route.path.Count && route.path [i + 1].transform.parent == item.transform.parent) {
					// It takes this changer: slows to its speed, then goes across to the other track,
					// leaving behind any train further on this one.
					approach = curve (run, changer_speed);
					allowed = Mathf.Min (allowed, approach);
					if (run < ahead) {
						ahead = Mathf.Infinity;
					}
					run += connector.spline.Length;
					i++;
					track = route.path [i].connected_track;
					at = route.path [i].track_position;
					continue;
				}
			}
			if (held) {
				waiting = PathFinderState.subscription_stop;
				stop = Mathf.Min (stop, run - margin);
				break;
			}
			if (item.trackItemType == TrackItemType.Signal && item.GetComponent<SignalController> ().state == SignalState.Red) {
				stop = Mathf.Min (stop, run - margin);
				break;
			}
			if (i == route.path.Count - 1) {
				// Its target: it stops with its head just short of the station's item.
				stop = Mathf.Min (stop, run - 1f);
				if (stop < 0.5f && speed == 0f && !halting) {
					StartCoroutine (atStation (item));
				}
			}
		}
		stop = Mathf.Min (stop, ahead - margin);
		train.pathFinder.train_state = waiting;
		if (stop < 0.5f) {
			return 0f;
		}
		return Mathf.Min (allowed, curve (stop, 0f));
	}

	/// <summary>
	/// The speed (km/h) from which it brakes to `to` km/h over that distance.
	/// </summary>
	float curve (float distance, float to)
	{
		float a = braking * units_per_kmph, v = to * units_per_kmph;
		return Mathf.Sqrt (v * v + 2f * a * Mathf.Max (distance, 0f)) / units_per_kmph;
	}

	/// <summary>
	/// The distance to the nearest car of another train ahead on its track.
	/// </summary>
	float trainAhead ()
	{
		for (TrackItem item = me.adjacent_track_items [(int)train.direction]; item != null; item = item.adjacent_track_items [(int)train.direction]) {
			if (item.getTrainController () != null && item.getTrainController () != train) {
				return Mathf.Abs (item.track_position - train.current_position);
			}
		}
		return Mathf.Infinity;
	}

	/// <summary>
	/// Waits at the station, then takes the next one on as its target and looks for the route there.
	/// </summary>
	IEnumerator atStation (TrackItem station)
	{
		halting = true;
		yield return new WaitForSeconds (halt_seconds);
		int[] stations = Game.trackSet.stations;
		int index = System.Array.IndexOf (stations, station.GetComponent<StationController> ().station_id);
		int step = train.direction == Direction.forward ? 1 : -1;
		if (index + step < 0 || index + step >= stations.Length) {
			step = -step;
			Game.trainManager.SwappingTrainOnepoint (me);
		}
		train.target_station = stations [index + step];
		GameController.trackManager.unsubscribeAll (train);
		train.pathFinder.train_state = PathFinderState.no_path;
		StartCoroutine (train.pathFinder.findAllPaths ());
		halting = false;
	}
}
