/*
 * Holds the spline that joins two tracks at a switch, and a queue of trains waiting to use it. The
 * Start coroutine runs Init one frame later; Init takes the first and last control points (CP000
 * onward) as the two ends, records their tracks and TrackItems, and sets isSwappedDirection.
 * Trains join the queue through Subscribe and SubscribeSwitch and leave through
 * removeSubscription. After each of these, as long as the queue is not empty, switchTracks is
 * copied from the first entry's switched flag. CompartmentController reads switchTracks,
 * force_change, directionCompatible and the end items when a car moves on and off this spline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectingTrack : MonoBehaviour
{
		public CurvySpline spline;
		public bool switchTracks;
		public bool isSwappedDirection;
		public CurvySpline[] tracks;
		public Direction[] directionCompatible;
		public TrackItem[] connectedTrackItems;
		/// <summary>
		/// Per end, lets a car take the connecting spline even when switchTracks is false.
		/// </summary>
		public bool[] force_change = new bool[2];
		public List<TrackSubscription> subscription = new List<TrackSubscription> ();

		/// <summary>
		/// If the train appears more than once, its last entry is used. Returns true only when the
		/// train is at index 1, the first entry has a different train and checkpoint, and both
		/// entries have switched set to false.
		/// </summary>
		public bool compareWithFirstElement (TrackItem _train, TrackItem subscribed_checkpoint)
		{
				int current_id = -1;
				for (int i = 0; i < subscription.Count; i++) {
						if (subscription [i].train == _train) {
								current_id = i;
						}
				}
				if (current_id == -1) {
						return false;
				}
				return (subscription.Count > 0 && subscription [0].checkPoint != subscribed_checkpoint && subscription [0].train != _train && subscription [0].switched == subscription [current_id].switched) && (!subscription [0].switched && current_id == 1);
		
		}

		/// <summary>
		/// Returns null when id is past the end of the queue.
		/// </summary>
		public TrackItem getSubscribedItem (int id)
		{
				if (id < subscription.Count) {
						return subscription [id].train;
				}
				return null;
		}

		/// <summary>
		/// Uses the train's first entry; a train that is not subscribed counts as not switched.
		/// </summary>
		public bool getSwitchState (TrackItem _train)
		{
				for (int i = 0; i < subscription.Count; i++) {
						if (subscription [i].train == _train) {
								return subscription [i].switched;

						}
				}
				return false;
		}

		private void Init ()
		{
				spline = this.GetComponent<CurvySpline> ();

				// GetComponentsInChildren includes this object's own transform, hence the minus
				// one; with 4 children the names CP000 to CP003 are looked up.
				GameObject[] controlPoints = new GameObject[this.gameObject.GetComponentsInChildren<Transform> ().Length - 1];
				for (int i = 0; i < controlPoints.Length; i++) {
						controlPoints [i] = this.gameObject.transform.FindChild ("CP" + string.Format ("{0:000}", i)).gameObject;
				}
				tracks = new CurvySpline[2]{ (CurvySpline)controlPoints [0].GetComponent <SplineAlign> ().Spline, (CurvySpline)controlPoints [controlPoints.Length - 1].GetComponent <SplineAlign> ().Spline };
				connectedTrackItems = new TrackItem[2]{ controlPoints [0].GetComponent <TrackItem> (), controlPoints [controlPoints.Length - 1].GetComponent<TrackItem> () };
				// Different directions at the two ends mean a car keeps its direction through the
				// switch; equal ones mean it turns around.
				if (directionCompatible [0] != directionCompatible [1]) {
						isSwappedDirection = false;
				} else {
						isSwappedDirection = true;
				}

				subscription.Clear ();
		}

		/// <summary>
		/// Keeps the subscription when the train's next item is a trackchange under this connector,
		/// since the train still has to pass here. Otherwise it removes the first entry whose train
		/// has the same name.
		/// </summary>
		public void removeSubscription (TrackItem train,TrackItem next)
		{
				bool removesub=true;
				if (next != null) {

						if (next.trackItemType == TrackItemType.trackchange) {
								if (this.transform == next.transform.parent) {
										removesub = false;
								}
						}
				}

				if (train.GetComponent<TrainController>().isLog) {
						Debug.Log ("remove subs called, isremove" + removesub + " changer:" + this.name);
				}
				if (removesub) {
						string data = string.Empty;
						for (int i = 0; i < subscription.Count; i++) {
								// Built only to be logged.
								data += string.Empty + "subs" + i + ":" + subscription [i].train.name + "  train:" + train.name + "\n";
								if (subscription [i].train.name == train.name) {
										if (train.GetComponent<TrainController>().isLog) {
												Debug.Log ("REMOVED SUBS" + removesub + " changer:" + this.name);
										}

										subscription.RemoveAt (i);
										subscription.TrimExcess ();
										break;
								}
						}
						if (train.GetComponent<TrainController>().isLog) {
								Debug.Log (data);
						}
				}
				if (subscription.Count > 0) {
						switchTracks = subscription [0].switched;
				}
		}

		IEnumerator Start ()
		{
				yield return null;
				Init ();
				yield return null;
		}

		/// <summary>
		/// Subscribes as switched only when the next item is a trackchange sharing current's
		/// parent; a null next item only writes a log message.
		/// </summary>
		public void Subscribe (TrackItem current, TrackItem next, TrackItem train)
		{


				if (next != null) {
						if (next.trackItemType == TrackItemType.trackchange) {
								if (next.gameObject.transform.parent == current.gameObject.transform.parent) {
										if (train.GetComponent<TrainController>().isLog) {
												Debug.Log ("Subscribe Track Change true:" + train.name + " item :" + current.name + " connnector:" + this.name);
										}
										SubscribeSwitch (train, true, current);
								} else {
										if (train.GetComponent<TrainController>().isLog) {
												Debug.Log ("Subscribe Track Change false:" + train.name + " item :" + current.name + " connnector:" + this.name);
										}
										SubscribeSwitch (train, false, current);
								}
						} else {
								SubscribeSwitch (train, false, current);
						}
				} else {
						Debug.Log ("no next item to track changer, please check code");

				}
		}

		/// <summary>
		/// A train whose name is already queued is not added again, but the switch is still set
		/// from the first entry.
		/// </summary>
		public void SubscribeSwitch (TrackItem train, bool isSwitch, TrackItem callingItem)
		{
				bool getout = false;
				for (int i = 0; i < subscription.Count; i++) {
						if (subscription [i].train.name == train.name) {
								if (train.GetComponent<TrainController>().isLog) {
										Debug.Log ("Already Exists:" + train.name + " item : connnector:" + this.name + "  calling item" + callingItem.name);
								}
								getout = true;
						}
				}
				if (getout == false) {
						if (train.GetComponent<TrainController>().isLog) {
								Debug.Log ("Subscribed:" + isSwitch + " Train:" + train.name + " connnector:" + this.name + "  calling item" + callingItem.name);
						}
						subscription.Add (new TrackSubscription (train, isSwitch, callingItem));

				}
				if (train.GetComponent<TrainController>().isLog) {
						Debug.Log (this.name + "switched to :" + subscription [0].switched + "  train:" + subscription [0].train.name + "  calling item" + callingItem.name);
				}
				switchTracks = subscription [0].switched;
		}

		private void Update ()
		{
		


		}
}
