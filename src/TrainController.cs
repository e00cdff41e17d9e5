/*
 * The head of a train, on its engine walker. Its manager sets current_speed each frame and calls
 * MyUpdate, which moves the walker and the chain of car walkers behind it. It follows the track as
 * CompartmentController does: it watches the item ahead, runs onto a connecting spline at a track
 * changer switched for it and back onto the main track at the connector's end. As it passes a
 * station, speed limit or signal it tells its TrainPathFinder (the last car reports the track
 * changers; the head marks the route's track-change points it runs over as crossed). It keeps
 * the nearest item of each kind ahead (track_item, slots indexed like TrackItemType: track
 * changer, speed limit, station, signal). direction is the train's heading; reverseTrain runs it
 * the other way, its walker leading from the other end, and sets isReverse.
 */
using UnityEngine;

public class TrainController : MonoBehaviour
{
	public TrainPathFinder pathFinder;

	public SplineWalkerDistance mysplinewalkerdistance;

	public CurvySpline current_track;

	public float current_position;

	public float current_speed;

	public Direction direction;

	public bool is_connecting_spline;

	private Direction connecting_spline_direction;

	private ConnectingTrack connectingTrack;

	private TrackItem nextTrackItem;

	private bool isTrackItemExists;

	public bool isReverse;

	public bool isPlayer;

	public bool isLog;

	public int target_station;

	public TrackItem[] track_item = new TrackItem[4];

	public bool[] is_item_exist = new bool[4];

	public TrackItem[] connected_items = new TrackItem[2];

	public string[] trainName;

	public string[] freightTrainName;

	public string expressName;

	private float track_change_offset;

	public event TrainPathFinder.TrackItemCrossed trainSignalCrossed;

	/// <summary>
	/// The direction the train runs in: its heading, or the other way while reversed.
	/// </summary>
	Direction running ()
	{
		if (isReverse) {
			return direction == Direction.forward ? Direction.backward : Direction.forward;
		}
		return direction;
	}

	void changedTrack (Direction _d)
	{
		int connect_id = 0;
		if (_d == Direction.forward) {
			connect_id = 1;
		}

		current_track = connectingTrack.connectedTrackItems [connect_id].connected_track;
		mysplinewalkerdistance.Spline = current_track;

		if (connectingTrack.isSwappedDirection) {
			direction = direction == Direction.forward ? Direction.backward : Direction.forward;
		}

		if (running () == Direction.forward) {
			mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems [connect_id].track_position + track_change_offset;
		} else {
			mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems [connect_id].track_position - track_change_offset;
		}
		current_position = mysplinewalkerdistance.Distance;
		GetComponent<TrackItem> ().connected_track = current_track;
		GetComponent<TrackItem> ().track_position = current_position;

		GameController.trackManager.AddTrackItem (GetComponent<TrackItem> ());
		pathFinder.itemCrossed (connectingTrack.connectedTrackItems [connect_id]);

		is_connecting_spline = false;
		nextTrackItem = null;
		isTrackItemExists = false;
		connectingTrack = null;
	}

	void changeTrack (TrackItem _ti)
	{
		int ti_id = _ti.gameObject.name == "CP000" ? 0 : 1;

		connectingTrack = _ti.transform.parent.GetComponent<ConnectingTrack> ();

		if (running () == connectingTrack.directionCompatible [ti_id]) {
			if (connectingTrack.switchTracks || connectingTrack.force_change [ti_id]) {
				pathFinder.itemCrossed (_ti);
				is_connecting_spline = true;
				current_track = connectingTrack.spline;
				mysplinewalkerdistance.Spline = current_track;
				GameController.trackManager.removeTrackItem (GetComponent<TrackItem> ());
				if (ti_id == 0) {
					connecting_spline_direction = Direction.forward;
					mysplinewalkerdistance.Distance = Mathf.Abs (current_position - _ti.track_position);
				} else {
					connecting_spline_direction = Direction.backward;
					mysplinewalkerdistance.Distance = current_track.Length - Mathf.Abs (current_position - _ti.track_position);
				}
				current_position = mysplinewalkerdistance.Distance;
				for (int i = 0; i < 4; i++) {
					track_item [i] = null;
					is_item_exist [i] = false;
				}
			}
		}

		isTrackItemExists = false;
	}

	public bool checkIfConnectingSpline ()
	{
		return is_connecting_spline || (connected_items [1] != null && connected_items [1].GetComponent<CompartmentController> ().checkIfConnectingSpline ());
	}

	/// <summary>
	/// Finds, on the current main track, the nearest item ahead (the next one to react to) and the
	/// nearest item of each kind ahead; train and car items are left out.
	/// </summary>
	void detectNextTrackItems ()
	{
		for (int t = 0; t < GameController.trackManager.tracks.Count; t++) {
			if (current_track != GameController.trackManager.tracks [t].track) {
				continue;
			}
			for (int i = 0; i < 4; i++) {
				track_item [i] = null;
				is_item_exist [i] = false;
			}
			foreach (TrackItem item in GameController.trackManager.tracks [t].track_items) {
				if (item.trackItemType == TrackItemType.Train || item.trackItemType == TrackItemType.Compartment || !isAhead (item, current_position)) {
					continue;
				}
				if (!isTrackItemExists || isAhead (nextTrackItem, item.track_position)) {
					nextTrackItem = item;
					isTrackItemExists = true;
				}
				int slot = (int)item.trackItemType;
				if (!is_item_exist [slot] || isAhead (track_item [slot], item.track_position)) {
					track_item [slot] = item;
					is_item_exist [slot] = true;
				}
			}
		}
	}

	/// <summary>
	/// An item at the vehicle's own position lies ahead of it only when it runs backward, as
	/// TrackManager puts a vehicle after the items at its own distance.
	/// </summary>
	bool isAhead (TrackItem item, float position)
	{
		if (running () == Direction.forward) {
			return position < item.track_position;
		}
		return position >= item.track_position;
	}

	public void Drive (float current_speed)
	{
		if (is_connecting_spline) {
			if (connecting_spline_direction == Direction.forward) {
				current_speed = Mathf.Abs (current_speed);
				if (current_position >= current_track.Length) {
					track_change_offset = current_position - current_track.Length;
					changedTrack (Direction.forward);
				}
			} else {
				current_speed = -Mathf.Abs (current_speed);
				if (current_position <= 0) {
					track_change_offset = -current_position;
					changedTrack (Direction.backward);
				}
			}
		} else if (running () == Direction.forward) {
			current_speed = Mathf.Abs (current_speed);
		} else {
			current_speed = -Mathf.Abs (current_speed);
		}
		mysplinewalkerdistance.Speed = current_speed;
	}

	public void FlushNextTrackItems ()
	{
		nextTrackItem = null;
		isTrackItemExists = false;
		for (int i = 0; i < 4; i++) {
			track_item [i] = null;
			is_item_exist [i] = false;
		}
		if (connected_items [1] != null) {
			connected_items [1].GetComponent<CompartmentController> ().flushValues ();
		}
	}

	/// <summary>
	/// Moves the train by current_speed: with isActive the walkers are placed on the track, without
	/// it only their distances move on by the distance run.
	/// </summary>
	public void MyUpdate (bool isActive)
	{
		float diff = current_speed * Time.deltaTime;
		Drive (current_speed);
		current_position = mysplinewalkerdistance.Distance;
		if (isTrackItemExists && nextTrackItem.connected_track == current_track) {
			reactToTrackItem ();
		}
		detectNextTrackItems ();
		if (isActive) {
			mysplinewalkerdistance.doUpdate ();
		} else {
			Direction d = is_connecting_spline ? connecting_spline_direction : running ();
			current_position += d == Direction.forward ? Mathf.Abs (diff) : -Mathf.Abs (diff);
			mysplinewalkerdistance.Distance = current_position;
		}

		for (TrackItem car = connected_items [1]; car != null; car = car.GetComponent<CompartmentController> ().connected_items [1]) {
			car.GetComponent<CompartmentController> ().Drive (current_speed);
			car.GetComponent<CompartmentController> ().MyUpdate (isActive, diff);
		}
	}

	void reactToTrackItem ()
	{
		if (isAhead (nextTrackItem, current_position)) {
			return;
		}
		TrackItem item = nextTrackItem;
		GetComponent<TrackItem> ().track_position = current_position;
		GameController.trackManager.removeTrackItem (GetComponent<TrackItem> ());
		GameController.trackManager.AddTrackItem (GetComponent<TrackItem> ());
		switch (item.trackItemType) {
		case TrackItemType.trackchange:
			changeTrack (item);
			break;
		case TrackItemType.Signal:
			pathFinder.track_item_crossed (item, GetComponent<TrackItem> ());
			if (trainSignalCrossed != null) {
				trainSignalCrossed (item);
			}
			break;
		default:
			pathFinder.track_item_crossed (item, GetComponent<TrackItem> ());
			break;
		}
		isTrackItemExists = false;
	}

	/// <summary>
	/// Turns the running direction round while the train stands: the engine walker goes to where the
	/// last car walker is and the cars are laid out behind it the other way, with the same gaps.
	/// direction stays the heading; isReverse tells the train runs the other way.
	/// </summary>
	public void reverseTrain ()
	{
		isReverse = !isReverse;
		float sign = running () == Direction.forward ? 1f : -1f;
		int count = 1;
		for (TrackItem car = connected_items [1]; car != null; car = car.GetComponent<CompartmentController> ().connected_items [1]) {
			count++;
		}
		SplineWalkerDistance[] walkers = new SplineWalkerDistance[count];
		float[] gaps = new float[count];
		walkers [0] = mysplinewalkerdistance;
		TrackItem next = connected_items [1];
		for (int i = 1; i < count; i++) {
			walkers [i] = next.GetComponent<SplineWalkerDistance> ();
			gaps [i] = Mathf.Abs (walkers [i - 1].Distance - walkers [i].Distance);
			next = next.GetComponent<CompartmentController> ().connected_items [1];
		}
		walkers [0].Distance = walkers [count - 1].Distance;
		current_position = walkers [0].Distance;
		for (int i = 1; i < count; i++) {
			walkers [i].Distance = walkers [i - 1].Distance - gaps [i] * sign;
			walkers [i].GetComponent<CompartmentController> ().current_position = walkers [i].Distance;
		}
		if (connected_items [1] != null) {
			connected_items [1].GetComponent<CompartmentController> ().swapDirection ();
		}
		FlushNextTrackItems ();
		for (int i = 0; i < count; i++) {
			GameController.trackManager.removeTrackItem (walkers [i].GetComponent<TrackItem> ());
			GameController.trackManager.AddTrackItem (walkers [i].GetComponent<TrackItem> ());
		}
	}

	void Awake ()
	{
		mysplinewalkerdistance = GetComponent<SplineWalkerDistance> ();
		pathFinder = GetComponent<TrainPathFinder> ();
	}

	void Start ()
	{
		current_track = mysplinewalkerdistance.Spline;
		if (connected_items [1] != null) {
			connected_items [1].GetComponent<CompartmentController> ().init (this);
		}
	}
}
