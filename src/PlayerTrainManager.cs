/*
 * Drives the player's train each frame. Update turns throttle and brake input into a speed and
 * pushes it to the TrainController; while station checks are on, it also refreshes distances to
 * the next signal, station, track change and speed limit to update the HUD. Four arrays indexed by
 * TrackItemType cache the next item of each kind, the distance measured when it was found, and the
 * train position at that moment, so later frames derive distance from the distance travelled.
 * Path-finder events reset that cache, StationChangeActivities handles a station stop and starts a
 * new path search, and pathFoundEventFired turns the checks back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class PlayerTrainManager : MonoBehaviour
{
	/// <summary>
	/// Current render-camera view; RenderCamButton toggles it and RenderCamRefresh writes it back
	/// once the camera has been set up.
	/// </summary>
	public RenderCamView view_state;
	public RenderCamView previous_state;

	public GameState gameState;
	public bool withinSignalRange;
	/// <summary>
	/// Shared player speed in the unit the HUD shows as km/h; the MPH display multiplies it by
	/// 0.6214. Start and BufferCrash reset it to zero.
	/// </summary>
	public static float speed;
	public TrainController trainController;
	Coroutine renderCamCoroutine;

	public int train_id;
	public int[] compartment_id;
	public int no_of_compartments;


	/// <summary>
	/// Static cursor into Realigning_pos, advanced by ReassigningPosition as it walks the coupled
	/// chain and reset to 0 once it reaches the list's count.
	/// </summary>
	public static int rounding = 0;

	/// <summary>
	/// Set by RetakingTrainPosition to the last compartment found at the end of the coupled chain.
	/// </summary>
	public static GameObject last;

	public static float lever_value = 0.0f;
	public static float CurrentAccelValue;
	public static int Accelsimple;

	/// <summary>
	/// Initialised from Game.compartment_count when the class loads; Start recomputes it as the
	/// middle index, rounding up for odd counts.
	/// </summary>
	public static int middle_compartment = Game.compartment_count;

	private EnginePowerCalculation powerCalculator;
	public float train_length;
	/// <summary>
	/// Absolute distance to the station when a path was found; RelocateRoutine waits until the live
	/// station distance drifts more than 300 from it.
	/// </summary>
	private float relocateDist;
	public MessageSystem messageSystem;
	public TrainSoundManager soundManager;
	bool is_kmph;
	bool is_render_view;

	/// <summary>
	/// Door objects found by name under the player's parent in Start; the platform side picks which
	/// list OpenDoor and CloseDoor act on.
	/// </summary>
	public List<GameObject> leftdoors = new List<GameObject> ();
	public List<GameObject> rightdoors = new List<GameObject> ();

	public bool isRenderCamActive;
	/// <summary>
	/// Cleared whenever the signal HUD is shown or hidden, and set once the train has stopped at a
	/// red light, so message 9 plays only once per signal.
	/// </summary>
	public bool stoppedAtSignal = true;
	/// <summary>
	/// The next seven arrays have four slots, indexed by (int)TrackItemType for the kinds
	/// getNextIteminPath handles. They hold the cached item, the train position and track when its
	/// distance was measured, the live distance (15000 means none), the measured distance, whether
	/// that snapshot is still on the current track, and whether the track-change alert is visible.
	/// </summary>
	public TrackItem[] stored_track_item = new TrackItem[4];
	public float[] stored_train_pos = new float[4];
	CurvySpline[] stored_train_track = new CurvySpline[4];
	public float[] dist_to_trackitem = new float[4];
	public float[] stored_distance = new float[4];
	public bool[] isSameTrack = new bool[4];
	public bool[] isShowing = new bool[4];
	/// <summary>
	/// When false, Update skips CheckForTrackItems and the station window cannot start a new stop.
	/// StationChangeActivities clears it, and only pathFoundEventFiredCoroutine sets it again.
	/// </summary>
	bool StationChangeActivitiesCheck = true;
	/// <summary>
	/// Range within which signal, track-change and upcoming speed-limit alerts appear; Start raises
	/// it to 10000 when the advanced6 preference is set.
	/// </summary>
	public float near_limit = 300.0f;

	public DoorState doorState = DoorState.close;
	public PlatFormPosition platFormPosition = PlatFormPosition.left;
	public PlayerState state = PlayerState.stopping;
	PlayerPathStatus playerPathStatus;
	float temp_speed;
	float speed_dt;
	/// <summary>
	/// The colour swaps below compare against these exact values, so a text in any other colour is
	/// left unchanged.
	/// </summary>
	Color32 gameUIyellow = new Color32 (255, 209, 0, 255);
	Color32 gameUIgreen = new Color32 (71, 216, 102, 255);
	Color32 gameUIred = new Color32 (255, 0, 0, 255);
	bool condition;
	/// <summary>
	/// traincon_state is the signal state read this frame and stored_state the last one acted on;
	/// the signal lights are redrawn only when the two differ.
	/// </summary>
	int traincon_state = 6;
	int stored_state = 5;
	float current_speedlimit;
	float next_speedlimit;
	TrackItem speedlimit_item;
	/// <summary>
	/// Gap between each pair of coupled cars, filled once by RetakingTrainPosition and reapplied
	/// every three seconds by ReassigningPosition.
	/// </summary>
	public List<float> Realigning_pos = new List<float>();
	GameObject previousTarget;
	GameObject currentTarget;
	Direction actualTrainDirection;
	bool distToStationBlinker;
	/// <summary>
	/// Chain of trains the player waits on, rebuilt by RenderCamCoroutine; RenderCamRefresh reads
	/// its last entry, so it must not be empty when the camera is refreshed.
	/// </summary>
	List<GameObject> dependantTrainsList = new List<GameObject>();
	List<TrackItem> trackItemsCrossed = new List<TrackItem>();
	float temp_station;
	/// <summary>
	/// Station stopping window used by CheckForStation; the two values are kept swapped while the
	/// train runs in reverse.
	/// </summary>
	float min_value = 15;
	float max_value = 30;

	Ray r;
	RaycastHit hitinfo;


	/// <summary>
	/// Hitting a buffer below 20 only queues a warning (message 32); at 20 or more it ends the game
	/// with message 13. Either way, every speed value and the accel and brake counters are zeroed
	/// so the train stays still.
	/// </summary>
	public void BufferCrash ()
	{
		if (speed < 20) {
			messageSystem.messageQueue (32);
		} else {
			StartCoroutine (EndGameRoutine (13));
		}
		speed = 0;
		trainController.current_speed = 0;
		trainController.mysplinewalkerdistance.Speed = 0;

		Game.inputController.accbrakecontrols.accCounter = 0;
		Game.inputController.accbrakecontrols.brakeCounter = 0;
	}

	public void CheckForSignal ()
	{
		// condition records whether a signal is known this frame; without one, the distance check
		// below stays false and the alert is hidden.
		condition = false;

		// Without a cached signal or a selected path, fall back to the nearest signal the
		// controller tracks and measure a straight position difference to it.
		if (stored_track_item [(int)TrackItemType.Signal] == null || trainController.pathFinder.selected_path == null) {
			if (trainController.is_item_exist [(int)TrackItemType.Signal]) {
				condition = true;
				traincon_state = (int)trainController.track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state;
				if (stored_state != traincon_state) {
					// Cache the signal only when its state differs, so the next frame takes the
					// else branch and reads the cached one.
					stored_track_item [(int)TrackItemType.Signal] = trainController.track_item [(int)TrackItemType.Signal];
					stored_state = (int)stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state;
					refreshSignalLights ();
				}
				dist_to_trackitem [(int)TrackItemType.Signal] = Mathf.Abs (trainController.current_position - trainController.track_item [(int)TrackItemType.Signal].track_position);
			}
		} else {
			condition = true;
			traincon_state = (int)stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state;
			if (stored_state != traincon_state) {
				stored_state = (int)stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state;
				refreshSignalLights ();
			}
		}

		// The alert shows only between 3 and near_limit ahead and never while reversing. The enter
		// and leave transitions toggle the HUD once rather than every frame.
		if (dist_to_trackitem [(int)TrackItemType.Signal] < near_limit && dist_to_trackitem [(int)TrackItemType.Signal] > 3 && !trainController.isReverse && condition) {
			if (!withinSignalRange) {
				withinSignalRange = true;
				refreshSignalLights ();
				setSignalActive (true);
			}
			// The shown number is the whole distance minus 3, e.g. 153.7 becomes 153 - 3 = 150, so
			// it reads 0 at the point where the alert hides.
			Game.messagingSystem.alertText [(int)AlertType.upcoming_signal].text = (int)dist_to_trackitem [(int)TrackItemType.Signal] - 3 + (string.Empty);
		} else {
			if (withinSignalRange) {
				withinSignalRange = false;
				setSignalActive (false);
			}
		}
	}

	public void CheckForStation ()
	{
		// The limits stand swapped while the train runs in reverse.
		if (trainController.isReverse != min_value > max_value) {
			temp_station = min_value;
			min_value = max_value;
			max_value = temp_station;
		}
		// Reversing flips the configured direction to get the real direction of travel, which
		// picks the stopping window below.
		if (trainController.isReverse) {
			if (trainController.direction == Direction.forward) {
				actualTrainDirection = Direction.backward;
			} else {
				actualTrainDirection = Direction.forward;
			}
		} else {
			actualTrainDirection = trainController.direction;
		}

		if (!trainController.isReverse) {
			if (stored_track_item [(int)TrackItemType.station] == null) {
				// A signed distance, positive while the station is ahead in position terms,
				// refreshed here only while no station item is cached.
				dist_to_trackitem [(int)TrackItemType.station] = (Game.target_station.track_position - trainController.current_position);
			}
		}

		// After passing the target, the distance is recomputed every frame and the train can still
		// stop within a window around the station.
		if (playerPathStatus == PlayerPathStatus.station_missed) {
			dist_to_trackitem [(int)TrackItemType.station] = (Game.target_station.track_position - trainController.current_position);
			if (actualTrainDirection == Direction.forward) {
				// Forward travel stops between 15 before and 30 past the platform position;
				// stopping there (speed exactly 0) runs the station stop.
				if (StationChangeActivitiesCheck && dist_to_trackitem [(int)TrackItemType.station] > -15f && dist_to_trackitem [(int)TrackItemType.station] < 30f) {
					DistToStationGreen (true);
					if (trainController.current_speed == 0) {
						StartCoroutine (StationChangeActivities (false));
					}
				} else {
					DistToStationGreen (false);
				}
			} else {
				// Backward travel uses the swapped limits. For example, without reverse, min 15
				// and max 30 give a window from -30 to 15.
				if (StationChangeActivitiesCheck && dist_to_trackitem [(int)TrackItemType.station] < min_value && dist_to_trackitem [(int)TrackItemType.station] > -max_value) {
					DistToStationGreen (true);
					if (trainController.current_speed == 0) {
						StartCoroutine (StationChangeActivities (false));
					}
				} else {
					DistToStationGreen (false);
				}
			}
		} else {
			// On a normal approach, being within max_value either side turns the distance green.
			// The stop counts only if the controller's nearest station is the target itself.
			if (StationChangeActivitiesCheck && Mathf.Abs (dist_to_trackitem [(int)TrackItemType.station]) < max_value) {
				DistToStationGreen (true);
				if (trainController.current_speed == 0) {
					if (trainController.track_item [(int)TrackItemType.station] == Game.target_station) {
						StartCoroutine (StationChangeActivities (false));
					}
				}
			} else {
				DistToStationGreen (false);
			}
			if (trainController.pathFinder.selected_path != null) {
				// Within 200 of the station on a path, the approaching message and label flash
				// start once, and the flag is cleared again after leaving that range.
				if (StationChangeActivitiesCheck && Mathf.Abs (dist_to_trackitem [(int)TrackItemType.station]) < 200) {
					if (!distToStationBlinker) {
						this.messageSystem.kind [6].phrase = "APPROACHING STATION";
						this.messageSystem.kind [6].phrase += ":\t" + Game.tierData.cities [0] [Game.target_station.GetComponent<StationController> ().station_id - 1];
						this.messageSystem.messageQueue (6);
						distToStationBlinker = true;
						StartCoroutine (DistToStationFlash ());
					}
				} else {
					distToStationBlinker = false;
				}
			}
		}
		// The HUD keeps the last value once checks stop, so the station stop is not overwritten
		// with a live reading.
		if (StationChangeActivitiesCheck) {
			Game.messagingSystem.alertText [(int)AlertType.next_station].text = Mathf.RoundToInt (Mathf.Abs (dist_to_trackitem [(int)TrackItemType.station])) + (string.Empty);
		}
	}

	public void CheckForTrackChange ()
	{
		condition = false;
		// The alert shows only when the cached track change connects to the track the train is on
		// now, the train is off any connecting spline, and the item is within near_limit.
		if (stored_track_item [(int)TrackItemType.trackchange] != null && stored_track_item [(int)TrackItemType.trackchange].connected_track == trainController.current_track && !trainController.is_connecting_spline && dist_to_trackitem [(int)TrackItemType.trackchange] < near_limit) {
			condition = true;
		}

		if (condition) {
			// isShowing starts true in Start, so the first frame without a track change hides the
			// alert. Later, the panel is toggled only on a change of state.
			if (condition != isShowing [(int)TrackItemType.trackchange]) {
				isShowing [(int)TrackItemType.trackchange] = condition;
				// Entering the alert zone above the current speed limit queues warning 27 instead
				// of notice 29.
				if (speed > current_speedlimit) {
					this.messageSystem.messageQueue (27);
				} else {
					this.messageSystem.messageQueue (29);
				}
				Game.messagingSystem.alertText [(int)AlertType.upcoming_trackchange].gameObject.SetActive (true);
				Game.messagingSystem.alertLabel [(int)AlertType.upcoming_trackchange].gameObject.SetActive (true);
				Game.messagingSystem.alertUnit [(int)AlertType.upcoming_trackchange].gameObject.SetActive (true);
			}
			Game.messagingSystem.alertText [(int)AlertType.upcoming_trackchange].text = (int)dist_to_trackitem [(int)TrackItemType.trackchange] + (string.Empty);
		} else {
			if (condition != isShowing [(int)TrackItemType.trackchange]) {
				isShowing [(int)TrackItemType.trackchange] = condition;
				Game.messagingSystem.alertText [(int)AlertType.upcoming_trackchange].gameObject.SetActive (false);
				Game.messagingSystem.alertLabel [(int)AlertType.upcoming_trackchange].gameObject.SetActive (false);
				Game.messagingSystem.alertUnit [(int)AlertType.upcoming_trackchange].gameObject.SetActive (false);
				// Forcing a fresh distance snapshot for the next track change once the alert
				// hides.
				isSameTrack [(int)TrackItemType.trackchange] = false;
			}
		}
	}

	public void CheckForTrackItems ()
	{
		// Publishes the player's own position on its TrackItem before measuring anything.
		gameObject.GetComponent<TrackItem> ().track_position = trainController.current_position;

		try {
			// Distances must be refreshed first because the station, signal, track-change and
			// speed-limit checks read dist_to_trackitem. An exception anywhere skips the rest of
			// the chain for this frame and is reported with its stack trace.
			getDistanceToItems ();

			if (Game.target_station != null && gameState == GameState.playing) {
				CheckForStation ();
			}
			CheckForSignal ();
			CheckForTrackChange ();
			getDistanceToSpeedLimit ();
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	void CloseDoor ()
	{
		// Restores the HUD, menu, accelerator percentage and throttle that OpenDoor hid.
		Game.inputController.pauseMenuManager.Hud_Component.SetActive (true);

		Game.inputController.pauseMenuManager.gamemenu_Component.SetActive (true);
		Game.inputController.pauseMenuManager.accel_percentage.SetActive (true);
		Game.inputController.pauseMenuManager.SetHudOtherObjs (true);

		// Closes the side chosen by the last OpenDoor call, since platFormPosition is not re-read
		// here.
		if (platFormPosition == PlatFormPosition.left) {
			for (int i = 0; i < leftdoors.Count; i++) {
				leftdoors [i].GetComponent<DoorScript> ().CloseDoor ();
			}
		} else {
			for (int i = 0; i < rightdoors.Count; i++) {
				rightdoors [i].GetComponent<DoorScript> ().CloseDoor ();
			}
		}
		doorState = DoorState.close;

		Game.inputController.accbrakecontrols.HideorShowAccelerator (true);
	}

	/// <summary>
	/// On the first stop the platform side comes from the starting station; afterwards it comes
	/// from the target station just reached. The HUD and accelerator are hidden while doors are
	/// open.
	/// </summary>
	void OpenDoor (bool firstTime = false)
	{
		Game.inputController.pauseMenuManager.Hud_Component.SetActive (false);
		Game.inputController.pauseMenuManager.gamemenu_Component.SetActive (false);
		Game.inputController.pauseMenuManager.accel_percentage.SetActive (false);
		Game.inputController.accbrakecontrols.HideorShowAccelerator (false);
		Game.inputController.pauseMenuManager.SetHudOtherObjs (false);

		doorState = DoorState.open;

		if (firstTime) {
			platFormPosition = Game.currentStation.GetComponent<StationController> ().platformPosition;
		} else {
			platFormPosition = Game.target_station.GetComponent<StationController> ().platformPosition;
		}
		// Doors open only when left doors exist at all. Passenger targets are pointed at the
		// chosen side's doors with their current positions and rotations, but only when a people
		// manager exists.
		if (leftdoors.Count > 0) {
			if (platFormPosition == PlatFormPosition.left) {
				if (Game.peopleManager != null) {
					HumanMovement.possibleTargets = leftdoors;
					HumanMovement.possibleTargetspos = new Vector3 [HumanMovement.possibleTargets.Count];
					HumanMovement.possibleTargetsrot = new Vector3 [HumanMovement.possibleTargets.Count];
					for (int i = 0; i < HumanMovement.possibleTargets.Count; i++) {
						HumanMovement.possibleTargetspos [i] = HumanMovement.possibleTargets [i].transform.position;
						HumanMovement.possibleTargetsrot [i] = HumanMovement.possibleTargets [i].transform.eulerAngles;
					}
				}
				for (int i = 0; i < leftdoors.Count; i ++) {
					leftdoors [i].GetComponent<DoorScript> ().OpenDoor ();
				}
			} else {
				if (Game.peopleManager != null) {
					HumanMovement.possibleTargets = rightdoors;
					HumanMovement.possibleTargetspos = new Vector3 [HumanMovement.possibleTargets.Count];
					HumanMovement.possibleTargetsrot = new Vector3 [HumanMovement.possibleTargets.Count];
					for (int i = 0; i < HumanMovement.possibleTargets.Count; i++) {
						HumanMovement.possibleTargetspos [i] = HumanMovement.possibleTargets [i].transform.position;
						HumanMovement.possibleTargetsrot [i] = HumanMovement.possibleTargets [i].transform.eulerAngles;
					}
				}
				for (int i = 0; i < rightdoors.Count; i ++) {
					rightdoors [i].GetComponent<DoorScript> ().OpenDoor ();
				}
			}
		}
	}

	/// <summary>
	/// Recolours the speed readout, then schedules itself again: every second when speed is more
	/// than 10 away from the limit and every 0.1 s when it is close, so the colour tracks crossings
	/// promptly.
	/// </summary>
	IEnumerator OverspeedingCheckRoutine ()
	{
		if (speed <= current_speedlimit) {
			OverSpeedingRed (false);
		} else {
			OverSpeedingRed (true);
		}

		if (Mathf.Abs (speed - current_speedlimit) > 10) {
			yield return new WaitForSeconds (1f);
		} else {
			yield return new WaitForSeconds (0.1f);
		}
		StartCoroutine (OverspeedingCheckRoutine ());
	}

	/// <summary>
	/// Only swaps between yellow and red, so other colours set on the readout are kept.
	/// </summary>
	void OverSpeedingRed (bool setred)
	{
		if (setred) {
			if (Game.messagingSystem.alertText [(int)AlertType.trainspeed].color == gameUIyellow) {
				Game.messagingSystem.alertText [(int)AlertType.trainspeed].color = gameUIred;
			}
		} else {
			if (Game.messagingSystem.alertText [(int)AlertType.trainspeed].color == gameUIred) {
				Game.messagingSystem.alertText [(int)AlertType.trainspeed].color = gameUIyellow;
			}
		}
	}

	/// <summary>
	/// Handler for the path finder's pathFoundEvent; the try only covers starting the coroutine,
	/// not errors raised inside it after a yield.
	/// </summary>
	public void pathFoundEventFired ()
	{
		try {
			StartCoroutine (pathFoundEventFiredCoroutine ());
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	IEnumerator pathFoundEventFiredCoroutine ()
	{
		// The last element of the selected path becomes the target station, and currentStation
		// follows it only when the target actually changed.
		TrackItem last_target_station = Game.target_station;
		
		Game.target_station = trainController.pathFinder.selected_path.path [trainController.pathFinder.selected_path.path.Count - 1];
		
		if (last_target_station != Game.target_station) {
			Game.currentStation = Game.target_station;
		}
		relocateDist = Mathf.Abs (trainController.pathFinder.getDistanceToStation ());
		// Clearing all four cache slots with the 15000 sentinel makes CheckForTrackItems fetch
		// fresh items from the new path.
		for (int i = 0; i < 4; i++) {
			stored_track_item [i] = null;
			dist_to_trackitem [i] = 15000;
		}
		CheckForTrackItems ();
		
		StationChangeActivitiesCheck = true;
		Game.messagingSystem.PathFound (true);
		
		// Path status switches to in_path only after a one-second wait, and the stopper marker is
		// then attached to the new target station.
		yield return new WaitForSeconds (1);
		
		StartCoroutine (RelocateRoutine ());
		playerPathStatus = PlayerPathStatus.in_path;

		Game.inputController.stopper.transform.parent = Game.target_station.transform;
		Game.inputController.stopper.transform.localPosition = new Vector3 (0f, 0.142f, 0f);
		Game.inputController.stopper.transform.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Walks the coupled chain through connected_items[1] and records the gap in InitialDistance
	/// between each neighbour, e.g. 100 and 80 give 20. It returns the last item in the chain, or
	/// null for a type that is neither Train nor Compartment.
	/// </summary>
	public TrackItem RetakingTrainPosition (TrackItem player)
	{
		float dist = 0f;
		if (player.trackItemType == TrackItemType.Train) {
			if (player.GetComponent<TrainController> ().connected_items [1] != null) {
				dist = player.gameObject.GetComponent<SplineWalkerDistance> ().InitialDistance 
											- player.gameObject.GetComponent<TrainController> ().connected_items [1].GetComponent<SplineWalkerDistance> ().InitialDistance;

				Realigning_pos.Add (Mathf.Abs (dist));
				player = player.GetComponent<TrainController> ().connected_items [1];
				return RetakingTrainPosition (player);
			} else {
				return player;
			}
		} else if (player.trackItemType == TrackItemType.Compartment) {
			if (player.GetComponent<CompartmentController> ().connected_items [1] != null) {
				dist = player.gameObject.GetComponent<SplineWalkerDistance> ().InitialDistance 
											- player.gameObject.GetComponent<CompartmentController> ().connected_items [1].GetComponent<SplineWalkerDistance> ().InitialDistance;
				Realigning_pos.Add (Mathf.Abs (dist));
				player = player.GetComponent<CompartmentController> ().connected_items [1];

				return RetakingTrainPosition (player);
			} else {
				last = player.gameObject;
				return player;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the gaps from RetakingTrainPosition to set each following car's Distance from the one
	/// before it. It recurses down the chain and advances the static rounding cursor, which resets
	/// to 0 once it equals the gap count.
	/// </summary>
	public TrackItem ReassigningPosition (TrackItem player)
	{
		if (rounding == Realigning_pos.Count) {
			rounding = 0;
		}

		// sign is +1 when moving forward without reverse or backward with reverse, and -1
		// otherwise, so cars trail behind in the direction of travel.
		int sign = 0;
		if (trainController.direction == Direction.forward) {
			if (!trainController.isReverse) {
				sign = 1;
			} else {
				sign = -1;
			}
		} else if (trainController.direction == Direction.backward) {
			if (!trainController.isReverse) {
				sign = -1;
			} else {
				sign = 1;
			}
		}

		if (player.trackItemType == TrackItemType.Train) {
			if (rounding < Realigning_pos.Count) {
				if (player.GetComponent<TrainController> ().connected_items [1] != null) {
					// For example, a Distance of 500, a gap of 20 and sign +1 place the next car
					// at 480.
					player.GetComponent<TrainController> ().connected_items [1].gameObject.GetComponent<SplineWalkerDistance> ().Distance = 
								player.GetComponent<SplineWalkerDistance> ().Distance - Realigning_pos [rounding] * sign;
					player = player.GetComponent<TrainController> ().connected_items [1];
					rounding++;
					return ReassigningPosition (player);
				} else {
					return player;
				}
			}
		} else if (player.trackItemType == TrackItemType.Compartment) {
			if (rounding < Realigning_pos.Count) {
				if (player.GetComponent<CompartmentController> ().connected_items [1] != null) {
					player.GetComponent<CompartmentController> ().connected_items [1].gameObject.GetComponent<SplineWalkerDistance> ().Distance = 
								player.GetComponent<SplineWalkerDistance> ().Distance - Realigning_pos [rounding] * sign;
					player = player.GetComponent<CompartmentController> ().connected_items [1];
					rounding++;
					return ReassigningPosition (player);
				} else {
					return player;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Re-spaces the cars every 3 seconds, but not while the train is on a connecting spline.
	/// </summary>
	public IEnumerator ReassigningPositionLoop ()
	{
		while (true) {
			yield return new WaitForSeconds (3f);
			if (!trainController.checkIfConnectingSpline ()) {
				ReassigningPosition (gameObject.GetComponent<TrackItem> ());
			}
		}
		yield break;
	}

	/// <summary>
	/// Red moves the light to textposition[0] and green to textposition[1]; any other state leaves
	/// the light as it was.
	/// </summary>
	public void refreshSignalLights ()
	{
		if (stored_track_item [(int)TrackItemType.Signal] != null) {
			if (stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state == SignalState.Red) {
				Game.messagingSystem.SignalLight.GetComponent<RectTransform> ().localPosition = Game.messagingSystem.textposition [0];
				Game.messagingSystem.SignalLight.GetComponent<Image> ().color = gameUIred;
			}   
			if (stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state == SignalState.Green) {
				Game.messagingSystem.SignalLight.GetComponent<RectTransform> ().localPosition = Game.messagingSystem.textposition [1];
				Game.messagingSystem.SignalLight.GetComponent<Image> ().color = Color.green;
			}
		}
	}

	/// <summary>
	/// Polls once a second until the station distance differs from relocateDist by more than 300.
	/// It then clears the people and, two seconds later, spawns them from the target station's
	/// "people" child.
	/// </summary>
	IEnumerator RelocateRoutine ()
	{
		while (Mathf.Abs (relocateDist - dist_to_trackitem [(int)TrackItemType.station]) <= 300) {
			yield return new WaitForSeconds (1);
		}
		if(Game.target_station == null) {
		} else {
			if (Game.peopleManager != null) {
				Game.peopleManager.RemovePeople ();
			}
			yield return new WaitForSeconds (2);
			if (Game.peopleManager != null) {
				Game.peopleManager.SetPeople (Game.target_station.transform.FindChild ("people").gameObject);
			}
		}
		yield return null;
	}

	public void Rendercam_btns ()
	{
		Game.RenderTrainCam.GetComponent<Camera> ().enabled = true;
		Game.inputController.pauseMenuManager.RenderCamButton.SetActive (false);
	}

	public void RenderCamButton ()
	{
		// Toggles between aerial and cabin only while the render camera is enabled, and clears
		// is_render_view.
		if (Game.RenderTrainCam.GetComponent<Camera> ().enabled) {
			if (view_state == RenderCamView.aerial) {
				view_state = RenderCamView.cabin;
			} else {
				view_state = RenderCamView.aerial;
			}
			RenderCamRefresh (view_state);
			is_render_view = false;
		}
	}

	/// <summary>
	/// Every 2 seconds, decides whom the render camera follows. It returns to the player's train
	/// unless the player is slow, has no selected path or a red signal within 300 ahead, and has a
	/// train it depends on.
	/// </summary>
	public IEnumerator RenderCamCoroutine ()
	{
		bool signalRedCheck = false;
		while (true) {
			yield return new WaitForSeconds (2);
			signalRedCheck = false;
			
			// The cached signal is red and between 0 and 300 ahead.
			if (trainController.pathFinder.selected_path != null && stored_track_item [(int)TrackItemType.Signal] != null) {
				if (stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state == SignalState.Red
				    && dist_to_trackitem [(int)TrackItemType.Signal] < 300 && dist_to_trackitem [(int)TrackItemType.Signal] > 0f) {
					signalRedCheck = true;
				}
			}
			
			if (trainController.pathFinder.dependantTrain == null
				|| (trainController.pathFinder.selected_path != null && !signalRedCheck) || speed >= 5f) {
				if (Game.RenderTrainCam.activeInHierarchy) {
					StartCoroutine (SetTarget (gameObject, false));
				} else {
					Game.camTargetCount.text = " ";
				}
			} else {
				
				// Follows dependantTrain links to the end of the chain and stops on a train
				// already in the list, so a cycle cannot loop forever.
				GameObject dependantTrain = trainController.pathFinder.dependantTrain.gameObject;
				dependantTrainsList.Clear ();
				dependantTrainsList.Add (dependantTrain);
				while (dependantTrain.GetComponent<TrainPathFinder> ().dependantTrain != null) {
					dependantTrain = dependantTrain.GetComponent<TrainPathFinder> ().dependantTrain.gameObject;
					if (dependantTrainsList.Contains (dependantTrain))
						break;
					dependantTrainsList.Add (dependantTrain);
				}
				if (dependantTrainsList.Count >= 1)
					Game.camTargetCount.text = "waiting for " + dependantTrainsList [dependantTrainsList.Count - 1].name;
				
				// Retargets only when the end of the chain changes or is_render_view is set.
				if (currentTarget != dependantTrainsList [dependantTrainsList.Count - 1].gameObject || is_render_view) {
					StartCoroutine (SetTarget (dependantTrainsList [dependantTrainsList.Count - 1], true));
					is_render_view = false;
				}
			}
		}

		yield break;
	}

	public IEnumerator RenderCamDraw (bool isDraw)
	{
		// Hiding the camera restores the halt state, the HUD path message and the button; showing
		// it reverses those.
		if (!isDraw) {
			Game.RenderTrainCam.SetActive (false);

			Game.inputController.FwdRevBtnTrainHalt (true);
			isRenderCamActive = false;
			SpeedChangeFunc (true);
			Game.inputController.pauseMenuManager.RenderCamButton.SetActive (false);
			Game.messagingSystem.PathFound (true);
			Game.camTargetCount.text = " ";

		} else {
			Game.RenderTrainCam.SetActive (true);

			Game.inputController.FwdRevBtnTrainHalt (false);
			isRenderCamActive = true;
			Game.RenderTrainCam.GetComponent<Camera> ().enabled = true;

			Game.messagingSystem.PathFound (false);
		}
		yield return null;
	}

	/// <summary>
	/// Aims SmoothFollow at the last train in dependantTrainsList: from 50 above and 0.1 away for
	/// aerial, or at the "campos1" child of its parent's first child from 3 away and 1 up for the
	/// onboard view. It does nothing while the camera is disabled.
	/// </summary>
	public void RenderCamRefresh (RenderCamView _viewState)
	{
		if (Game.RenderTrainCam.GetComponent<Camera> ().enabled) {
			if (_viewState == RenderCamView.aerial) {
				currentTarget = dependantTrainsList [dependantTrainsList.Count - 1].gameObject;
				Game.RenderTrainCam.GetComponent<SmoothFollow> ().target = currentTarget.transform;
				Game.RenderTrainCam.GetComponent<SmoothFollow> ().height = 50;
				Game.RenderTrainCam.GetComponent<SmoothFollow> ().distance = 0.1f;
				Game.RenderCamText.text = "Aerial view - " + currentTarget.GetComponent<TrainController> ().expressName;
			} else {
				currentTarget = dependantTrainsList [dependantTrainsList.Count - 1].gameObject;
				Game.RenderTrainCam.GetComponent<SmoothFollow> ().target = currentTarget.transform.parent.GetChild (0).transform.FindChild ("campos1").transform;
				Game.RenderTrainCam.GetComponent<SmoothFollow> ().distance = 3;
				Game.RenderTrainCam.GetComponent<SmoothFollow> ().height = 1;
				Game.RenderCamText.text = "Onboard view - " + currentTarget.GetComponent<TrainController> ().expressName;
			}
			view_state = _viewState;
		}
	}

	/// <summary>
	/// A speed-limit value of -10 for the current direction marks a buffer. Being within
	/// train_length of it while reversing counts as a crash.
	/// </summary>
	void ReverseBufferCheck ()
	{
		if (trainController.is_item_exist [(int)TrackItemType.speedlimit]) {
			TrackItem item = trainController.track_item [(int)TrackItemType.speedlimit];
			if (Mathf.Abs (item.track_position - trainController.current_position) < train_length) {
				if (trainController.direction == Direction.forward) {
					if (item.GetComponent<SpeedLimitController> ().speedlimit [0] == -10) {
						BufferCrash ();
					}
				} else if (trainController.direction == Direction.backward) {
					if (item.GetComponent<SpeedLimitController> ().speedlimit [1] == -10) {
						BufferCrash ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs every 0.4 s, but only while playing, moving and reversing.
	/// </summary>
	IEnumerator ReverseBufferCheckCoroutine ()
	{
		while (true) {
			yield return new WaitForSeconds (0.4f);
			if (gameState == GameState.playing && speed > 0 && trainController.isReverse) {
				ReverseBufferCheck ();
			}
		}
		yield break;
	}

	/// <summary>
	/// Acts only when the requested state differs from the HUD's, so repeated calls neither flicker
	/// the panel nor reset stoppedAtSignal.
	/// </summary>
	public void setSignalActive (bool active)
	{
		if (active != Game.messagingSystem.text_parent [(int)AlertType.upcoming_signal].activeInHierarchy) {
			Game.messagingSystem.text_parent [(int)AlertType.upcoming_signal].SetActive (active);
			Game.messagingSystem.SignalDisplay.SetActive (active);
			Game.messagingSystem.SignalLight.SetActive (active);
			stoppedAtSignal = false;
		}
	}

	/// <summary>
	/// Moves the render-camera target to mytarget; on_or_off says whether the camera stays on
	/// afterwards. The first call, with no current target, attaches at once and sets visibility.
	/// </summary>
	public IEnumerator SetTarget (GameObject mytarget, bool on_or_off)
	{
		if (currentTarget != null) {
			if (currentTarget == mytarget) {
			} else {
				// A hidden camera is turned on first and given 1.5 s before the move.
				if (!Game.RenderTrainCam.activeInHierarchy) {
					StartCoroutine (RenderCamDraw (true));
					yield return new WaitForSeconds (1.5f);
				}
				previous_state = view_state;
				RenderCamRefresh (RenderCamView.aerial);
				previousTarget = currentTarget;
				currentTarget = mytarget;
				// The flight goes through a point halfway between the two trains horizontally and
				// 130 above the new target. Each leg adds 0.04 per frame, so it takes about 25
				// frames.
				float upHeight = Vector3.Distance (previousTarget.transform.position, currentTarget.transform.position) / 5;
				Vector3 midpoint = new Vector3 ((previousTarget.transform.position.x + currentTarget.transform.position.x) / 2,
				                                (currentTarget.transform.position.y) + 130,
				                                (previousTarget.transform.position.z + currentTarget.transform.position.z) / 2);
				// Returning to the player's own train skips the flight and attaches directly.
				if (mytarget != gameObject) {
					float lerpfloat = 0;
					while (lerpfloat < 1) {
						yield return null;
				
						Game.RenderCamTarget.transform.position = Vector3.Lerp (previousTarget.transform.position, midpoint, lerpfloat);
				
						lerpfloat += 0.04f;
					}
			
					lerpfloat = 0;
					while (lerpfloat < 1) {
						yield return null;
				
						Game.RenderCamTarget.transform.position = Vector3.Lerp (midpoint, currentTarget.transform.position, lerpfloat);
				
						lerpfloat += 0.04f;
					}
				}
		
				Game.RenderCamTarget.transform.parent = currentTarget.transform;
				Game.RenderCamTarget.transform.localPosition = Vector3.zero;
				Game.RenderCamTarget.transform.localEulerAngles = Vector3.zero;
		
				// A return with on_or_off false waits 1.5 s before hiding the camera again.
				if (on_or_off == false) {
					yield return new WaitForSeconds (1.5f);
					StartCoroutine (RenderCamDraw (false));
				}
			}
		} else {
			Game.RenderTrainCam.SetActive (true);
			Game.RenderTrainCam.GetComponent<Camera> ().enabled = true;
			currentTarget = mytarget;
			Game.RenderCamTarget.transform.parent = currentTarget.transform;
			Game.RenderCamTarget.transform.localPosition = Vector3.zero;
			Game.RenderCamTarget.transform.localEulerAngles = Vector3.zero;

			Game.RenderTrainCam.SetActive (on_or_off);
			isRenderCamActive = on_or_off;
			if (on_or_off == false) {
				SpeedChangeFunc (true);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Subscribed to trainSignalCrossed in Start and removed in OnDestroy; the body takes no
	/// action.
	/// </summary>
	void SignalCrossed (TrackItem t)
	{
	}

	/// <summary>
	/// zero is true when the train has just stopped. The halt button is enabled only off a
	/// connecting spline.
	/// </summary>
	void SpeedChangeFunc (bool zero)
	{
		if (zero) {
			if (!trainController.checkIfConnectingSpline ()) {
				Game.inputController.FwdRevBtnTrainHalt (true);
			} else {
				Game.inputController.FwdRevBtnTrainHalt (false);
			}

			// Stopping with the signal panel up and the light in the exact red from
			// refreshSignalLights counts as stopping at the signal. The in-path message is sent
			// once, until setSignalActive clears the flag.
			if (!stoppedAtSignal
				&& Game.messagingSystem.SignalDisplay.activeInHierarchy
				&& Game.messagingSystem.SignalLight.GetComponent<Image> ().color == gameUIred) {
				if (playerPathStatus == PlayerPathStatus.in_path) {
					this.messageSystem.messageQueue (9);
				}
				stoppedAtSignal = true;
			}
		} else {
			Game.inputController.FwdRevBtnTrainHalt (false);
		}
	}

	/// <summary>
	/// Every 10 seconds, warns with message 10 if speed exceeds a real limit (-10 means none), then
	/// starts a fresh copy of itself.
	/// </summary>
	public IEnumerator SpeedLimitCheck ()
	{
		if (current_speedlimit != -10 && speed > current_speedlimit) {
			this.messageSystem.messageQueue (10);
		}
		yield return new WaitForSeconds (10f);
		StartCoroutine (SpeedLimitCheck ());
		yield break;
	}

	/// <summary>
	/// Blinks the speed-limit label three times at 0.4 s intervals. With the render camera up, it
	/// only hides the label.
	/// </summary>
	IEnumerator SpeedLimitLabelFlash ()
	{
		if (isRenderCamActive) {
			Game.messagingSystem.alertLabel [(int)AlertType.speedlimit].gameObject.SetActive (false);
		} else { 
			for (int i = 0; i < 3; i++) {
				Game.messagingSystem.alertLabel [(int)AlertType.speedlimit].gameObject.SetActive (false);
				yield return new WaitForSeconds (0.4f);
				Game.messagingSystem.alertLabel [(int)AlertType.speedlimit].gameObject.SetActive (true);
				yield return new WaitForSeconds (0.4f);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Setup order matters. trainController must be fetched before the events are subscribed and
	/// before SetTarget runs, and messageSystem must be initialised before the station coroutine
	/// queues messages. Any exception aborts the rest of setup and is reported.
	/// </summary>
	void Start ()
	{
		try {
			speed = 0f;
			state = PlayerState.stopping;
			playerPathStatus = PlayerPathStatus.no_path;

			// advanced1 set to 0 selects simple mode: the brake handle is hidden and ApplySpeeds
			// computes braking automatically.
			Accelsimple = PlayerPrefs.GetInt ("advanced1");
			if (Accelsimple == 0) {
				Game.inputController.accbrakecontrols.brakeHandle.transform.localScale = Vector3.zero;
			}
			is_kmph = (PlayerPrefs.GetInt ("advanced5") == 0);
			if (!is_kmph) {
				Game.messagingSystem.alertUnit [(int)AlertType.trainspeed].text = "\tMPH";
				Game.messagingSystem.alertUnit [(int)AlertType.speedlimit].text = "\tMPH";
			}
			gameState = GameState.playing;
			near_limit = PlayerPrefs.GetInt ("advanced6") != 0 ? 10000f : 300f;
			soundManager = ((GameObject)Instantiate (Resources.Load ("trainsoundmanager"))).GetComponent<TrainSoundManager> ();
			soundManager.gameObject.transform.parent = this.transform;
			soundManager.gameObject.transform.localPosition = Vector3.zero;
			soundManager.gameObject.transform.localEulerAngles = Vector3.zero;
			Game.camTargetCount = Game.inputController.pauseMenuManager.no_path_message.GetComponent<Text> ();
			
			// Doors are found by exact object name. Each match gets a DoorScript configured for
			// its side and swing and is added to that side's list.
			Transform[] children = Game.player.transform.parent.GetComponentsInChildren<Transform>();
			foreach (Transform child in children) {
				if (child.gameObject.name == "left_door_clockwise") {
					child.gameObject.AddComponent<DoorScript> ();
					child.gameObject.GetComponent<DoorScript> ().clockwise = true;
					child.gameObject.GetComponent<DoorScript> ().right = false;
					leftdoors.Add (child.gameObject);
				} else if (child.gameObject.name == "left_door_anticlockwise") {
					child.gameObject.AddComponent<DoorScript> ();
					child.gameObject.GetComponent<DoorScript> ().clockwise = false;
					child.gameObject.GetComponent<DoorScript> ().right = false;
					leftdoors.Add (child.gameObject);
				} else if (child.gameObject.name == "right_door_clockwise") {
					child.gameObject.AddComponent<DoorScript> ();
					child.gameObject.GetComponent<DoorScript> ().clockwise = true;
					child.gameObject.GetComponent<DoorScript> ().right = true;
					rightdoors.Add (child.gameObject);
				} else if (child.gameObject.name == "right_door_anticlockwise") {
					child.gameObject.AddComponent<DoorScript> ();
					child.gameObject.GetComponent<DoorScript> ().clockwise = false;
					child.gameObject.GetComponent<DoorScript> ().right = true;
					rightdoors.Add (child.gameObject);
				}
			}

			Game.inputController.pauseMenuManager.RenderCam_Btn.onClick.AddListener (delegate {
				Rendercam_btns ();
			});
		
			// Even counts take the half and odd counts round up, e.g. 4 gives 2 and 5 gives 2 + 1
			// = 3.
			if (Game.compartment_count % 2 == 0) {
				middle_compartment = Game.compartment_count / 2; 
			} else {
				middle_compartment = (Mathf.RoundToInt (Game.compartment_count) / 2) + 1;
			}
		
			for (int i = 0; i < 4; i++) {
				stored_train_pos [i] = 0f;
				stored_train_track [i] = null;
				dist_to_trackitem [i] = 15000f;
				stored_distance [i] = 0f;
				isSameTrack [i] = false;
				// Starting isShowing at true makes the first track-change check hide its alert.
				isShowing [i] = true;
			}
		
			stored_state = 5;
		
			trainController = gameObject.GetComponent<TrainController> ();
			trainController.isPlayer = true;

			trainController.pathFinder.pathFoundEvent += pathFoundEventFired;
			trainController.trainSignalCrossed += SignalCrossed;
			trainController.pathFinder.trackItemCrossed += onTrackItemCrossed;
			trainController.pathFinder.trackItemCrossedInPath += onTrackItemCrossedInPath;

			StationChangeActivitiesCheck = true;
			renderCamCoroutine = null;
			previousTarget = null;
			currentTarget = null;
			// With no current target yet, this attaches the render camera to the player's train
			// and hides it.
			StartCoroutine (SetTarget (gameObject, false));
			StartCoroutine (RenderCamCoroutine ());
			StartCoroutine (OverspeedingCheckRoutine ());
		
			// Must run before ReassigningPositionLoop starts, because it fills the gap list that
			// loop reads.
			RetakingTrainPosition (gameObject.GetComponent<TrackItem> ());
			powerCalculator = transform.GetChild (0).GetComponent<EnginePowerCalculation> ();
			messageSystem = GameObject.Find ("MessageMenu").GetComponent<MessageSystem> ();
			messageSystem.init ();

			StartCoroutine (StationChangeActivities (true));

			StartCoroutine (SpeedLimitCheck ());

			// Raises the static speed cap from 200 to 400 for ApplySpeeds.
			maxspeed = 400;
			StartCoroutine (ReassigningPositionLoop ());
			StartCoroutine (ReverseBufferCheckCoroutine ());

			Game.messagingSystem.alertText [(int)AlertType.next_station].color = gameUIyellow;

		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	/// <summary>
	/// Runs a station stop; firsttime marks the starting station. It turns the station checks off
	/// straight away, before the first yield, which keeps CheckForStation from starting it again on
	/// later frames.
	/// </summary>
	IEnumerator StationChangeActivities (bool firsttime = false)
	{
		playerPathStatus = PlayerPathStatus.no_path;

		StationChangeActivitiesCheck = false;
	
		TrackItem tempstation = null;
		// A local variable that shadows the field of the same name: whether the journey continues
		// after this stop.
		bool condition = false;
	
		if (!firsttime) {
			Game.inputController.cameracontrols.StationCamera (Game.target_station);
			// The game continues while the index is below total - 1, e.g. with 3 stations index 1
			// continues and index 2 ends the game with message 22.
			condition = Game.next_station_index < Game.total_target_stations - 1;
		} else {
			// The first stop waits a frame and then 3 seconds after dropping the loading screen,
			// so the station view settles before the doors open.
			Game.inputController.cameracontrols.StationCamera (Game.currentStation);
			yield return null;
			if (Game.peopleManager != null) {
				Game.peopleManager.SetPeople (Game.currentStation.transform.FindChild ("people").gameObject);
			}
			Game.loadingScreenMenu.SetActive (false);
			Destroy (Game.loadingScreenMenu);
			Canvas.ForceUpdateCanvases ();
			yield return new WaitForSeconds (3);
			Game.inputController.transform.localScale = new Vector3 (1f, 1f, 1f);
			condition = true;
		}
		OpenDoor (firsttime);
		if (!condition) {
			StartCoroutine (EndGameRoutine (22));
		} else {
			if (!firsttime) {
				Game.next_station_index++;
				// Polls once a frame until the track set can return the next station's object.
				while (tempstation == null) {
					tempstation = Game.trackSet.getStation (Game.target_station.GetComponent<StationController> ().station_id, Game.gameData.stations [Game.next_station_index], Game.target_station.GetComponent<StationController> ().platform_id);
					if (tempstation == null) {
						yield return null;
					}
				}
				trainController.target_station = Game.gameData.stations [Game.next_station_index];
				// If the next station faces the other way and the train is not reversing, the
				// train manager swaps the train around.
				if (trainController.direction != tempstation.GetComponent<StationController> ().direction && !trainController.isReverse) {
					Game.trainManager.SwappingTrainOnepoint (gameObject.GetComponent<TrackItem> ());
				}
				this.messageSystem.kind [5].phrase = "REACHED";
				this.messageSystem.kind [5].phrase += ":\t" + Game.tierData.cities [0] [Game.target_station.GetComponent<StationController> ().station_id - 1];
				this.messageSystem.messageQueue (5);
			}
			if (Game.peopleManager != null) {
				StartCoroutine (Game.peopleManager.EnTrainPeople ());
			}
		
			// Compartment ids 0 to 2 get messages 23 and 24; any other id gets 28 and 30.
			if (Game.gameData.compartment_id == 0 || Game.gameData.compartment_id == 1 || Game.gameData.compartment_id == 2) {
				this.messageSystem.messageQueue (23);
			} else {
				this.messageSystem.messageQueue (28);
			}
			// Leaves reverse before the path search so the next departure starts forward.
			if (trainController.isReverse) {
				Game.inputController.FwdRevBtnFunc ();
			}
		
			if (!firsttime) {
				// After a stop, the old subscriptions are dropped before searching again. The
				// doors stay open for 10 seconds while the search runs.
				GameController.trackManager.unsubscribeAll (trainController);
				StartCoroutine (trainController.pathFinder.findAllPaths ());
			} else {
				StartCoroutine (trainController.pathFinder.findAllPaths ());
			}

			yield return new WaitForSeconds (10f);
			if (trainController.pathFinder.selected_path == null) {
				this.messageSystem.messageQueue (25);
			} else {
				if (Game.gameData.compartment_id == 0 || Game.gameData.compartment_id == 1 || Game.gameData.compartment_id == 2) {
					this.messageSystem.messageQueue (24);
				} else {
					this.messageSystem.messageQueue (30);
				}
			}
			CloseDoor ();

			if (firsttime) {
				// The first stop restores the saved camera angle; later stops restore the count
				// the camera controls hold.
				CameraControls.camnum = PlayerPrefs.GetInt ("lastCameraAngle");
				Game.inputController.cameracontrols.CameraScripts (PlayerPrefs.GetInt ("lastCameraAngle"));
			} else {
				CameraControls.camnum = Game.inputController.cameracontrols.CamCount;
				Game.inputController.cameracontrols.CameraScripts (Game.inputController.cameracontrols.CamCount);
			}
		}
		yield return null;
	}
	void Update ()
	{
		// While paused nothing runs, including speed integration and track checks.
		if (PauseMenuManager.isGamePause) {
			return;
		}

		// Calls SpeedChangeFunc only on the frame the train stops or starts, not every frame.
		if (state == PlayerState.running) {
			if (speed == 0) {
				state = PlayerState.stopping;
				SpeedChangeFunc (true);
			}
		} else {
			if (state == PlayerState.stopping && speed > 0) {
				state = PlayerState.running;
				SpeedChangeFunc (false);
			}
		}
		try {
			if (Game.RenderTrainCam != null) {
				if (Game.RenderTrainCam.activeInHierarchy) {
					if (currentTarget != gameObject && currentTarget != null && currentTarget.GetComponent<AITrainManager> () != null)
						currentTarget.GetComponent<AITrainManager> ().soundActive = true;
					// A click is raycast through the render camera. Hitting "RenderCamSwitch"
					// toggles the view and hitting "minimize" disables the camera and shows the
					// restore button. Exceptions in this block are swallowed.
					if (Input.GetMouseButtonDown (0)) {
						r = Game.RenderTrainCam.GetComponent<Camera> ().ScreenPointToRay (Input.mousePosition);
						if (Physics.Raycast (r, out hitinfo)) {
							if (hitinfo.collider.gameObject == GameObject.Find ("RenderCamSwitch")) {
								RenderCamButton ();
							}
							if (hitinfo.collider.gameObject == GameObject.Find ("minimize")) {
								Game.RenderTrainCam.GetComponent<Camera> ().enabled = false;
								Game.inputController.pauseMenuManager.RenderCamButton.SetActive (true);
							}
						}
					}
				}
			}
		} catch (Exception) {
		}

		// Speed must be computed before MyUpdate moves the train, and track checks run on the new
		// position.
		ApplySpeeds ();

		trainController.MyUpdate (true);
		if (StationChangeActivitiesCheck) {
			CheckForTrackItems ();
		}

		// The sound engine gets speed divided by 200 along with the raw throttle and brake
		// translations.
		soundManager.speed = speed / 200;
		soundManager.throttle = Game.inputController.accbrakecontrols.accCounterTranslation;
		soundManager.braking = Game.inputController.accbrakecontrols.brakeCounterTranslation;
	}

	/// <summary>
	/// Integrates speed in steps: engine power, then drag, then braking (manual, or automatic in
	/// simple mode). It clamps the result to [0, maxspeed] and hands it to the controller signed by
	/// direction and scaled by 0.205.
	/// </summary>
	public void ApplySpeeds ()
	{
		CurrentAccelValue = Game.inputController.accbrakecontrols.accCounterTranslation;
		// The engine step runs only at or below maxspeed. speed_dt collects the change from both
		// steps so simpleAccelation can judge whether the train is speeding up.
		if (speed <= maxspeed) {
			temp_speed = speed;
			speed = powerCalculator.calculateSpeed (speed, Game.inputController.accbrakecontrols.accCounterTranslation);
			speed_dt = speed - temp_speed;
		}

		temp_speed = speed;
		speed = decelaration (speed);
		speed_dt += speed - temp_speed;

		if (Accelsimple == 0) {
			Game.inputController.accbrakecontrols.brakeCounterTranslation = simpleAccelation (speed_dt);
		}
		// Full brake (translation 1) takes 7 speed units a second, e.g. 0.14 in a 0.02 s frame.
		speed -= Game.inputController.accbrakecontrols.brakeCounterTranslation * 7 * Time.deltaTime;
		if (speed <= 0) {
			speed = 0;
		}
		if (speed > maxspeed) {
			speed = maxspeed;
		}

		if (trainController.direction == Direction.forward)
			trainController.current_speed = speed * 0.205f;
		else
			trainController.current_speed = -speed * 0.205f;

		if (is_kmph) {
			Game.messagingSystem.alertText [(int)AlertType.trainspeed].text = Mathf.RoundToInt (Mathf.Abs (speed)) + (string.Empty);
		} else {
			Game.messagingSystem.alertText [(int)AlertType.trainspeed].text = Mathf.RoundToInt (Mathf.Abs (speed * 0.6214f)) + (string.Empty);
		}
	}

	/// <summary>
	/// Speed cap used by ApplySpeeds; Start sets it to 400.
	/// </summary>
	public static int maxspeed = 200;

	/// <summary>
	/// Drag proportional to speed at 2% a second, e.g. 100 over a 0.02 s frame loses 0.04.
	/// </summary>
	public float decelaration (float speed)
	{
		speed -= speed * 0.02f * Time.deltaTime;
		return speed;
	}

	/// <summary>
	/// Integrates throttle minus three times the brake at 60 units a second, e.g. full throttle
	/// over 1/60 s adds 1.
	/// </summary>
	public void TeldetixAccelaration ()
	{
		speed += (Game.inputController.accbrakecontrols.accCounterTranslation - Game.inputController.accbrakecontrols.brakeCounterTranslation * 3f) * Time.deltaTime * 60f;
	}

	#region messaging
	/// <summary>
	/// Blinks the next-station label every 0.4 s until CheckForStation clears the flag, then leaves
	/// it visible.
	/// </summary>
	IEnumerator DistToStationFlash ()
	{
		while (distToStationBlinker) {
			Game.messagingSystem.alertLabel [(int)AlertType.next_station].gameObject.SetActive (false);
			yield return new WaitForSeconds (0.4f);
			Game.messagingSystem.alertLabel [(int)AlertType.next_station].gameObject.SetActive (true);
			yield return new WaitForSeconds (0.4f);
			yield return null;
		}
		Game.messagingSystem.alertLabel [(int)AlertType.next_station].gameObject.SetActive (true);
		yield return null;
	}

	/// <summary>
	/// Swaps the station distance colour only between yellow and green.
	/// </summary>
	void DistToStationGreen (bool setgreen)
	{
		if (setgreen) {
			if (Game.messagingSystem.alertText [(int)AlertType.next_station].color == gameUIyellow) {
				Game.messagingSystem.alertText [(int)AlertType.next_station].color = gameUIgreen;
			}
		} else {
			if (Game.messagingSystem.alertText [(int)AlertType.next_station].color == gameUIgreen) {
				Game.messagingSystem.alertText [(int)AlertType.next_station].color = gameUIyellow;
			}
		}
	}

	/// <summary>
	/// Runs only once: gameState turns gameover, so later calls exit at once. After 5 seconds it
	/// opens the debriefing, waits until that is dismissed or 20 seconds pass via autoExitFromGame,
	/// then loads scene 0.
	/// </summary>
	public IEnumerator EndGameRoutine (int type)
	{
		if (gameState != GameState.playing) {
			yield break;
		}
		if (PlayerPrefs.GetInt ("showAd") == 1) {
			UIManager.adObject.bannerHide ();
		}
		Game.inputController.pauseMenuManager.Hud_Component.SetActive (false);

		Game.inputController.pauseMenuManager.gamemenu_Component.SetActive (false);
		Game.inputController.pauseMenuManager.accel_percentage.SetActive (false);
		Game.inputController.pauseMenuManager.SetHudOtherObjs (false);

		this.messageSystem.messageQueue (type);
		gameState = GameState.gameover;
		yield return new WaitForSeconds (5f);
		if (PlayerPrefs.GetInt ("showAd") == 1) {
			UIManager.adObject.ShowInterstitial ();
		}

		StartCoroutine (autoExitFromGame ());
		
		Game.inputController.pauseMenuManager.debriefingMenu.SetActive (true);
		Game.inputController.pauseMenuManager.debriefing = true;
		while (Game.inputController.pauseMenuManager.debriefing)
			yield return null;

		Game.loadingScreenGame.SetActive (true);
		Application.LoadLevel (0);
	}

	public IEnumerator autoExitFromGame ()
	{
		yield return new WaitForSeconds (20f);
		Game.inputController.pauseMenuManager.debriefing = false;
		yield return null;
	}

	#endregion
	/// <summary>
	/// Returns a brake amount for simple mode from the frame's speed change, converted to a rate
	/// per second. No throttle means full brake (1), and a gain of 0.1 or more means none.
	/// Otherwise it returns (0.1 - rate) / 2.2, capped at 1, e.g. a rate of -1.0 gives 1.1 / 2.2 =
	/// 0.5.
	/// </summary>
	public float simpleAccelation (float speed_dt)
	{
		speed_dt = speed_dt / Time.deltaTime;
		if (Game.inputController.accbrakecontrols.accCounterTranslation <= 0.01f) {
			return 1f;
		} else if (speed_dt >= 0.1f) {
			return 0f;
		} else {
			speed_dt = (-speed_dt) + 0.1f;
			if (speed_dt > 2.2f) {
				speed_dt = 2.2f;
			}
			return ((speed_dt / 2.2f)); 
		}
	}

	/// <summary>
	/// Detaches the four handlers subscribed in Start.
	/// </summary>
	void OnDestroy ()
	{
		trainController.trainSignalCrossed -= SignalCrossed;
		trainController.pathFinder.pathFoundEvent -= pathFoundEventFired;
		trainController.pathFinder.trackItemCrossed -= onTrackItemCrossed;
		trainController.pathFinder.trackItemCrossedInPath -= onTrackItemCrossedInPath;
	}

	public void onTrackItemCrossed (TrackItem _item)
	{
		try {
			// Passing the target station puts the player into the missed-station state that
			// CheckForStation and the crossings below react to.
			if (_item == Game.target_station) {
				playerPathStatus = PlayerPathStatus.station_missed;
			}

			if (_item.trackItemType == TrackItemType.Signal) {
				if (playerPathStatus == PlayerPathStatus.station_missed)
					messageSystem.messageQueue (8);
			} else if (_item.trackItemType == TrackItemType.trackchange)
			{
				// Crossing a track change after running a red signal ends the game with 31, and
				// after missing the station ends it with 11.
				if (playerPathStatus == PlayerPathStatus.signal_missed) {
					StartCoroutine (EndGameRoutine (31));
				} else if (playerPathStatus == PlayerPathStatus.station_missed) {
					StartCoroutine (EndGameRoutine (11));
				}
			} else if (_item.trackItemType == TrackItemType.speedlimit) {
				StartCoroutine (SpeedLimitLabelFlash ());
				if (trainController.direction == Direction.forward) {
					// Crossing a speed-limit item whose value for the current direction is -10 is
					// a buffer hit.
					if (_item.GetComponent<SpeedLimitController> ().speedlimit [0] == -10) {
						BufferCrash ();
					}
				} else if (trainController.direction == Direction.backward) {
					if (_item.GetComponent<SpeedLimitController> ().speedlimit [1] == -10) {
						BufferCrash ();
					}
				}
			}
			// Any crossing clears all four cache slots so the next items are fetched and measured
			// afresh.
			for (int i = 0; i < 4; i++) {
				isSameTrack [i] = false;
				stored_track_item [i] = null;
				dist_to_trackitem [i] = 15000f;
			}
			if (StationChangeActivitiesCheck)
				CheckForTrackItems ();

		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	/// <summary>
	/// A red signal crossed on the path marks it as run and queues message 2. A green one queues
	/// message 3 only while the status is still in_path.
	/// </summary>
	public void onTrackItemCrossedInPath (TrackItem _item)
	{
		if (_item.trackItemType == TrackItemType.Signal) {
			if (_item.GetComponent<SignalController> ().state == SignalState.Red) {
				playerPathStatus = PlayerPathStatus.signal_missed;
				messageSystem.messageQueue (2);
			}
			if (_item.GetComponent<SignalController> ().state == SignalState.Green && playerPathStatus == PlayerPathStatus.in_path)
				messageSystem.messageQueue (3);
		}
	}

	public float getDistanceToTrackChangeItem ()
	{
		// Uses the path finder's rounded distance; when that is 0 and the controller knows a track
		// change, it falls back to the straight position difference.
		float distance = Mathf.RoundToInt (Mathf.Abs (trainController.pathFinder.getDistanceToTrackChangeItem ()));
		if (distance == 0 && trainController.is_item_exist [(int)TrackItemType.trackchange]) {
			distance = Mathf.RoundToInt (Mathf.Abs (trainController.track_item [(int)TrackItemType.trackchange].track_position - trainController.current_position)) ;
		}

		return distance;
	}

	public float getDistanceToItem (TrackItem _item)
	{
		return trainController.pathFinder.getDistanceToTrackChangeItem (_item);
	}

	public float getDistanceToSignal ()
	{
		// The same fallback as the track-change distance, applied to signals.
		float distance = Mathf.RoundToInt (Mathf.Abs (trainController.pathFinder.getDistanceToSignal ()));
		if (distance == 0 && trainController.is_item_exist [(int)TrackItemType.Signal]) {
			distance = Mathf.RoundToInt (Mathf.Abs (trainController.track_item [(int)TrackItemType.Signal].track_position - trainController.current_position));
		}
		return distance;
	}

	public TrackItem getNextIteminPath (TrackItemType _type)
	{
		// Returns null for any type not handled below.
		switch (_type) {
		case TrackItemType.trackchange:
			return trainController.pathFinder.getNextTrackChangeItem ();
		case TrackItemType.speedlimit:
			return trainController.pathFinder.getNextSpeedLimitItem ();
		case TrackItemType.station:
			return trainController.pathFinder.getNextStationItem ();
		case TrackItemType.Signal:
			return trainController.pathFinder.getNextSignalItem ();
		}
		return null;
	}

	public void getDistanceToSpeedLimit ()
	{
		condition = false;
		// A cached item is used as is. Without one, the nearest item from the controller is used
		// only when no path is selected, so with a path but nothing cached the panel hides.
		if (stored_track_item [(int)TrackItemType.speedlimit] == null) {
			if (trainController.pathFinder.selected_path == null) {
				if (trainController.is_item_exist [(int)TrackItemType.speedlimit]) {
					condition = true;
					speedlimit_item = trainController.track_item [(int)TrackItemType.speedlimit];
					stored_distance [(int)TrackItemType.speedlimit] = Mathf.Abs (speedlimit_item.track_position - trainController.current_position);
				} else {
					condition = false;
				}
			}
		} else {
			speedlimit_item = stored_track_item [(int)TrackItemType.speedlimit];
			condition = true;
		}
		if (condition) {
			// speedlimit[0] applies forward and [1] backward; the other slot is shown as the next
			// limit.
			if (trainController.direction == Direction.forward) {
				current_speedlimit = speedlimit_item.GetComponent<SpeedLimitController> ().speedlimit [0];
				next_speedlimit = speedlimit_item.GetComponent<SpeedLimitController> ().speedlimit [1];
			} else {
				current_speedlimit = speedlimit_item.GetComponent<SpeedLimitController> ().speedlimit [1];
				next_speedlimit = speedlimit_item.GetComponent<SpeedLimitController> ().speedlimit [0];
			}
			// -10 is not a displayable limit, so the panel is hidden.
			if (current_speedlimit != -10) {
				if (is_kmph) {
					
					Game.messagingSystem.alertText [(int)AlertType.speedlimit].text = string.Empty + current_speedlimit;
					if (dist_to_trackitem [(int)TrackItemType.speedlimit] < near_limit) {
						Game.messagingSystem.alertText [(int)AlertType.upcoming_speedlimit_number].text = string.Empty + Mathf.RoundToInt (next_speedlimit);
					}
				} else {
					// MPH shows the limit times 0.6214 rounded, e.g. 80 becomes 50.
					Game.messagingSystem.alertText [(int)AlertType.speedlimit].text = string.Empty + Mathf.RoundToInt (Mathf.Abs (current_speedlimit * 0.6214f));
					if (dist_to_trackitem [(int)TrackItemType.speedlimit] < near_limit) {
						Game.messagingSystem.alertText [(int)AlertType.upcoming_speedlimit_number].text = string.Empty + Mathf.RoundToInt (Mathf.Abs (next_speedlimit * 0.6214f));
					}
				}
			} else {
				condition = false;
			}
		}

		if (condition) {
			if (!Game.messagingSystem.text_parent [(int)AlertType.upcoming_speedlimit_dist].activeInHierarchy) {
				// The distance panel is turned on only when the render camera is not in use.
				if (!isRenderCamActive) {
					Game.messagingSystem.text_parent [(int)AlertType.upcoming_speedlimit_dist].SetActive (true);
				} else {
					Game.messagingSystem.text_parent [(int)AlertType.upcoming_speedlimit_dist].SetActive (false);
				}
			}
			Game.messagingSystem.alertText [(int)AlertType.upcoming_speedlimit_dist].text = string.Empty + Mathf.RoundToInt (dist_to_trackitem [(int)TrackItemType.speedlimit]);
		} else {
			if (Game.messagingSystem.text_parent [(int)AlertType.upcoming_speedlimit_dist].activeInHierarchy) {
				Game.messagingSystem.text_parent [(int)AlertType.upcoming_speedlimit_dist].SetActive (false);
			}
		}
	}

	public void getDistanceToItems ()
	{
		// Only runs with a selected path. Each of the four slots fetches its next item and
		// snapshots its distance, then derives the live distance from how far the train moved on
		// the same track.
		if (trainController.pathFinder.selected_path != null) {

			for (int i = 0; i < 4; i++) {
				if (stored_track_item [i] == null) {
					stored_track_item [i] = getNextIteminPath ((TrackItemType)i);
					isSameTrack [i] = false;
				}
				if (!isSameTrack [i]) {	
					if (stored_track_item [i] != null) {
						// Snapshot: the path distance to the item, with the train's position and
						// track at that moment.
						stored_distance [i] = Mathf.Abs (getDistanceToItem (stored_track_item [i]));
						stored_train_pos [i] = trainController.current_position;
						stored_train_track [i] = trainController.current_track;
						isSameTrack [i] = true;
						// Repeats this slot straight away so the live distance is computed in the
						// same pass.
						i--;
					}
				} else {
					if (stored_train_track [i] == trainController.current_track) {					
						if (trainController.pathFinder.selected_path != null) {
							if (trainController.pathFinder.selected_path.path.Count > 0) {
								if (!trainController.isReverse) {
									// Forward, the distance shrinks by the distance travelled,
									// e.g. 500 measured at 1000 and now at 1120 leaves 380. In
									// reverse it grows instead.
									dist_to_trackitem [i] = stored_distance [i] - Mathf.Abs (stored_train_pos [i] - trainController.current_position);
								} else {
									dist_to_trackitem [i] = stored_distance [i] + Mathf.Abs (stored_train_pos [i] - trainController.current_position);
								}
							} else {
								if (!trainController.isReverse) {
									dist_to_trackitem [i] = stored_distance [i] + Mathf.Abs (stored_train_pos [i] - trainController.current_position);
								}
							}
							// A negative distance means the item was passed, so the slot is
							// cleared to the 15000 sentinel and refilled next time.
							if (dist_to_trackitem [i] < 0) {
								stored_track_item [i] = null;
								dist_to_trackitem [i] = 15000f;
							}
						} else {
							Game.messagingSystem.PathFound (false);
						}
					} else {
						// On a new track, the last distance is kept and the slot is cleared and
						// redone at once so a fresh item and snapshot are taken.
						stored_distance [i] = dist_to_trackitem [i];
						isSameTrack [i] = false;
						stored_track_item [i] = null;
						dist_to_trackitem [i] = 15000f;
						i--;
					}
				}
			}
		}
	}
}
