/*
 * Moves one train car along a Curvy spline through its SplineWalkerDistance, and switches it onto
 * a connecting spline and from there onto another track. Each frame MyUpdate reads the walker's
 * distance and checks whether the chosen upcoming item on the same track has been reached. It then
 * rescans the track manager for the nearest item ahead, and either lets the walker advance itself
 * or moves the distance by a given amount. Drive sets the walker's signed speed and calls
 * changedTrack once the car runs past either end of a connecting spline. Cars form a chain through
 * connected_items[1], and several methods repeat themselves down that chain.
 */
using UnityEngine;

public class CompartmentController : MonoBehaviour
{
		public TrainController trainController;
		public SplineWalkerDistance mysplinewalkerdistance;
		public CurvySpline current_track;
		/// <summary>
		/// Travel direction on the current track; forward means the distance grows, so "ahead"
		/// means a larger track_position.
		/// </summary>
		public Direction direction;
		public float current_speed;

		public bool is_connecting_spline;
		/// <summary>
		/// Set in changeTrack: forward when the car enters at CP000 and runs toward Length,
		/// backward when it enters at the far end and runs toward 0.
		/// </summary>
		public Direction connecting_spline_direction;
		public ConnectingTrack connectingTrack;
		/// <summary>
		/// Nearest non-train item ahead on the current track; only meaningful while
		/// isTrackItemExists is true.
		/// </summary>
		public TrackItem nextTrackItem;

		public bool isTrackItemExists;
		public float current_position;
		/// <summary>
		/// How far past the connecting spline's end the car had run when Drive noticed it, carried
		/// onto the new track so that distance is not lost; e.g. Length 20 and position 20.3 give
		/// 0.3.
		/// </summary>
		private float track_change_offset;

		/// <summary>
		/// Index 1 is the next car in the chain and null marks the last car; only the last car
		/// reports crossings to the path finder.
		/// </summary>
		public TrackItem[] connected_items = new TrackItem[2];

		/// <summary>
		/// Flips direction; with isDynamic it also negates the current_speed field, not the
		/// walker's own speed.
		/// </summary>
		public void changeDirection (bool isDynamic = false)
		{
				if (direction == Direction.forward) {
						direction = Direction.backward;
				} else {
						direction = Direction.forward;
				}

				if (isDynamic) {
						current_speed = -current_speed;
				}
		}

		/// <summary>
		/// _d forward means the car left the connecting spline at its far end, so it joins the
		/// track of connectedTrackItems[1]; backward joins [0]. The new distance is that item's
		/// track_position plus or minus track_change_offset, e.g. item at 50 with offset 0.3 going
		/// forward gives 50.3.
		/// </summary>
		public void changedTrack (Direction _d)
		{
				int connect_id = 0;
				if (_d == Direction.forward) {
						connect_id = 1;
				}

				current_track = connectingTrack.connectedTrackItems [connect_id].connected_track;
				mysplinewalkerdistance.Spline = connectingTrack.connectedTrackItems [connect_id].connected_track;

				// When both ends accept the same direction, the car comes out facing the other
				// way; the flip must come first because the sign used below depends on direction.
				if (connectingTrack.isSwappedDirection) {
						changeDirection (true);
				}

				if (direction == Direction.forward) {
						mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems [connect_id].track_position + track_change_offset;
				} else {
						mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems [connect_id].track_position - track_change_offset;
				}
				current_position = mysplinewalkerdistance.Distance;
				this.GetComponent<TrackItem> ().connected_track = current_track;
				this.GetComponent<TrackItem> ().track_position = current_position;

				// Registers the car again with the track manager, which changeTrack removed it
				// from on entering the connecting spline.
				GameController.trackManager.AddTrackItem (this.GetComponent<TrackItem> ());

				is_connecting_spline = false;
				if (connected_items [1] == null) {
						trainController.pathFinder.track_item_crossed (connectingTrack.connectedTrackItems [connect_id], trainController.GetComponent<TrackItem> ());
				}

				nextTrackItem = null;
				isTrackItemExists = false;
				connectingTrack = null;
		}

		/// <summary>
		/// _ti is a control point under a ConnectingTrack; CP000 is end 0 and any other name is end
		/// 1. The car moves onto the connecting spline only if its direction suits that end and the
		/// switch is set or forced for it.
		/// </summary>
		public void changeTrack (TrackItem _ti)
		{
				int ti_id;
				if (_ti.gameObject.name == "CP000") {
						ti_id = 0;
				} else {
						ti_id = 1;
				}

				connectingTrack = _ti.transform.parent.GetComponent<ConnectingTrack> ();

				if (direction == connectingTrack.directionCompatible [ti_id]) {
						if ((connectingTrack.switchTracks) || (connectingTrack.force_change [ti_id])) {
								is_connecting_spline = true;
								current_track = _ti.transform.parent.GetComponent<ConnectingTrack> ().spline;
								mysplinewalkerdistance.Spline = current_track;
								GameController.trackManager.removeTrackItem (this.GetComponent<TrackItem> ());
								if (_ti.gameObject.name == "CP000") {
										connecting_spline_direction = Direction.forward;
										// Starts at the overshoot past the control point: current
										// 10.4 and item at 10 give 0.4.
										mysplinewalkerdistance.Distance = Mathf.Abs (current_position - nextTrackItem.track_position);
								} else {
										connecting_spline_direction = Direction.backward;

										// Entering from the far end, the same overshoot is
										// measured back from Length: Length 20 and overshoot 0.4
										// give 19.6.
										mysplinewalkerdistance.Distance = current_track.Length - Mathf.Abs (current_position - nextTrackItem.track_position);
								}
								current_position = mysplinewalkerdistance.Distance;
						}
				}

				// Cleared whether or not the switch was taken, so the next scan picks a new item.
				isTrackItemExists = false;
		}

		/// <summary>
		/// True if this car or any car behind it in the chain is still on a connecting spline.
		/// </summary>
		public bool checkIfConnectingSpline ()
		{
				return (is_connecting_spline == true || (connected_items [1] != null && connected_items [1].GetComponent<CompartmentController> ().checkIfConnectingSpline ()));
		}

		/// <summary>
		/// Looks only at the track entry whose spline is current_track, and skips trains and
		/// compartments. Because isTrackItemExists survives between calls, a candidate replaces
		/// nextTrackItem only when it is nearer. Going forward from 5 with items at 8 and 12, 8 is
		/// kept.
		/// </summary>
		public void detectNextTrackItems ()
		{
				for (int t = 0; t < GameController.trackManager.tracks.Count; t++) {
						if((current_track == GameController.trackManager.tracks[t].track)){
						for (int ti = 0; ti < GameController.trackManager.tracks[t].track_items.Count; ti++) {
							bool ahead;
							if (direction == Direction.forward) {
									ahead = current_position < GameController.trackManager.tracks[t].track_items [ti].track_position;
								} else {
									ahead = current_position > GameController.trackManager.tracks[t].track_items [ti].track_position;
								}
							if (ahead && ((GameController.trackManager.tracks[t].track_items [ti].trackItemType != TrackItemType.Train && GameController.trackManager.tracks[t].track_items [ti].trackItemType != TrackItemType.Compartment))) {
									if (isTrackItemExists) {
										if (direction == Direction.forward) {
											if (GameController.trackManager.tracks[t].track_items[ti].track_position < this.nextTrackItem.track_position) {
														nextTrackItem = GameController.trackManager.tracks[t].track_items [ti];
												}
										} else if (GameController.trackManager.tracks[t].track_items[ti].track_position > this.nextTrackItem.track_position) {
												nextTrackItem = GameController.trackManager.tracks[t].track_items [ti];
												}
								} else {
										nextTrackItem = GameController.trackManager.tracks[t].track_items [ti];
										isTrackItemExists = true;
								}
						}
				}
						}
			}
		}
		//Drive Function 
		public void Drive (float current_speed)
		{
				if (is_connecting_spline) {
						if (connecting_spline_direction == Direction.forward) {
								current_speed = Mathf.Abs (current_speed);
								// Uses the position read by the last MyUpdate, so the end is
								// detected a frame after it is crossed.
								if (current_position >= current_track.Length) {
										track_change_offset = current_position - current_track.Length;
										changedTrack (Direction.forward);
								}
						} else {
								current_speed = -Mathf.Abs (current_speed);
								if (current_position <= 0) {
										// A position of -0.2 gives an offset of 0.2.
										track_change_offset = -current_position;
										changedTrack (Direction.backward);
								}
						}
				} else {
						if (direction == Direction.forward) {
								current_speed = Mathf.Abs (current_speed);
						} else {
								current_speed = -Mathf.Abs (current_speed);
						}
				}
				mysplinewalkerdistance.Speed = current_speed;
		}

		/// <summary>
		/// Sets fast interpolation on this car's walker and on every car behind it.
		/// </summary>
		public void fastInterpolation (bool _switch)
		{
				mysplinewalkerdistance.FastInterpolation = _switch;
				if (connected_items [1] != null) {
						connected_items [1].GetComponent<CompartmentController> ().fastInterpolation (_switch);
				}
		}

		/// <summary>
		/// Drops the chosen next item for this car and every car behind it, so the next scan starts
		/// fresh.
		/// </summary>
		public void flushValues ()
		{
				this.nextTrackItem = null;
				this.isTrackItemExists = false;
				if (connected_items [1] != null) {
						connected_items [1].GetComponent<CompartmentController> ().flushValues ();
				}
		}

		/// <summary>
		/// Hands the owning train to this car and every car behind it.
		/// </summary>
		public void init (TrainController train)
		{
				this.trainController = train;
				if (connected_items [1] != null) {
						connected_items [1].GetComponent<CompartmentController> ().init (train);
				}
		}
		//MY Update Funtion 
		public void MyUpdate (bool isActive = true, float diff = 0)
		{
				current_position = mysplinewalkerdistance.Distance;
				// Only reacts while the chosen item lies on the track the car is on now.
				if ((isTrackItemExists) && (nextTrackItem.connected_track == current_track)) {
						reactToTrackChanger ();
				}
				// Runs after reactToTrackChanger, so an item used up this frame is replaced in the
				// same frame.
				detectNextTrackItems ();
				if (isActive) {
						mysplinewalkerdistance.doUpdate ();
				} else {
								if (is_connecting_spline) {
										if (connecting_spline_direction == Direction.forward) {
												current_position += Mathf.Abs (diff);
										} else {
												current_position -= Mathf.Abs (diff);
										}
								} else if (direction == Direction.forward) {
										current_position += Mathf.Abs (diff);
								} else {
										current_position -= Mathf.Abs (diff);
								}
								mysplinewalkerdistance.Distance = current_position;
				}
		}

		/// <summary>
		/// The item counts as reached once the position meets or passes its track_position in the
		/// travel direction. Only trackchange items make the car act; others are just dropped.
		/// </summary>
		public void reactToTrackChanger ()
		{
				bool make_change = false;
				if (direction == Direction.forward) {
						make_change = current_position >= this.nextTrackItem.track_position;
				} else {
						make_change = (current_position <= this.nextTrackItem.track_position);
				}
				if (make_change) {
						// Refreshes the car's entry in the track manager with its current
						// position.
						this.GetComponent<TrackItem> ().track_position = this.current_position;
						GameController.trackManager.removeTrackItem (this.GetComponent<TrackItem> ());
						GameController.trackManager.AddTrackItem (this.GetComponent<TrackItem> ());
						switch (nextTrackItem.trackItemType) {
						case (TrackItemType.trackchange):
								changeTrack (nextTrackItem);
								// Only the last car reports the crossing, and not while the train
								// is reversing.
								if ((trainController.isReverse == false) && (connected_items [1] == null)) {
										trainController.pathFinder.track_item_crossed (nextTrackItem, trainController.GetComponent<TrackItem> ());
								}
								break;
						default:
								break;
						}

						isTrackItemExists = false;
				}
		}

		void Start ()
		{
			// The walker's spline must be a CurvySpline for this cast.
			mysplinewalkerdistance = GetComponent<SplineWalkerDistance> ();
			current_track = (CurvySpline)mysplinewalkerdistance.Spline;
		}

		/// <summary>
		/// Flips direction for the whole chain without negating speed, unlike changeDirection, and
		/// forgets the next item.
		/// </summary>
		public void swapDirection ()
		{
				if (direction == Direction.forward) {
						direction = Direction.backward;
				} else {
						direction = Direction.forward;
				}


				if (connected_items [1] != null) {
						connected_items [1].GetComponent<CompartmentController> ().swapDirection ();
				}

				isTrackItemExists = false;
				nextTrackItem = null;
		}
}
