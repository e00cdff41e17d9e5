/*
 * A point on a track spline that the trains and the path finder react to: a track changer's
 * checkpoint, a speed limit, a station, a signal, or a train or car body. It holds its spline, its
 * distance along it (a static item's from its SplineAlign, a vehicle's from its walker), its
 * neighbours in each direction (kept by TrackManager) and the trains subscribed to it. A track
 * changer's checkpoint hands every subscription call to its ConnectingTrack; a signal that loses a
 * subscriber tells its SignalController. It registers with the TrackManager at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrackItem : MonoBehaviour
{
	public TrackItemType trackItemType;

	public CurvySpline connected_track;

	public float track_position;

	/// <summary>
	/// Neighbouring items, indexed by (int)Direction.
	/// </summary>
	public TrackItem[] adjacent_track_items = new TrackItem[2];

	public List<TrackItem> subscribed = new List<TrackItem>();

	ConnectingTrack connector ()
	{
		return trackItemType == TrackItemType.trackchange ? transform.parent.GetComponent<ConnectingTrack>() : null;
	}

	public int getSubscribedNumber()
	{
		if (connector() != null) {
			return connector().subscription.Count;
		}
		return subscribed.Count;
	}

	public TrackItem getSubscribedItem(int id)
	{
		if (connector() != null) {
			return connector().getSubscribedItem(id);
		}
		return id < subscribed.Count ? subscribed[id] : null;
	}

	public void subscribe(TrackItem train, TrackItem next)
	{
		if (connector() != null) {
			connector().Subscribe(this, next, train);
		} else if (!subscribed.Contains(train)) {
			subscribed.Add(train);
		}
	}

	public void removeSubscription(TrackItem train, TrackItem next)
	{
		if (connector() != null) {
			connector().removeSubscription(train, next);
			return;
		}
		subscribed.Remove(train);
		if (trackItemType == TrackItemType.Signal) {
			GetComponent<SignalController>().crossedSignal(train);
		}
	}

	public TrainController getTrainController()
	{
		if (trackItemType == TrackItemType.Train) {
			return GetComponent<TrainController>();
		}
		if (trackItemType == TrackItemType.Compartment) {
			return GetComponent<CompartmentController>().trainController;
		}
		return null;
	}

	IEnumerator Start()
	{
		if (GetComponent<SplineWalkerDistance>() != null) {
			connected_track = GetComponent<SplineWalkerDistance>().Spline;
			track_position = GetComponent<SplineWalkerDistance>().Distance;
		} else {
			connected_track = GetComponent<SplineAlign>().Spline;
			track_position = GetComponent<SplineAlign>().Distance;
		}
		while (GameController.trackManager == null) {
			yield return null;
		}
		GameController.trackManager.AddTrackItem(this);
	}
}
