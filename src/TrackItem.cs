/*
 * A point on a track spline that the trains and the path finder react to: a track changer's
 * checkpoint, a speed limit, a station, a signal, or a train or car body. It holds its spline, its
 * distance along it, its neighbours in each direction and the trains subscribed to it. Only the
 * members other scripts use are declared so far; the behaviour is not written yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackItem : MonoBehaviour
{
	public TrackItemType trackItemType;

	public CurvySpline connected_track;

	public float track_position;

	/// <summary>
	/// Neighbouring items, indexed by (int)Direction.
	/// </summary>
	public TrackItem[] adjacent_track_items;

	public List<TrackItem> subscribed;

	public int getSubscribedNumber()
	{
		return 0;
	}

	public TrackItem getSubscribedItem(int id)
	{
		return null;
	}

	public void subscribe(TrackItem train, TrackItem next)
	{
	}

	public void removeSubscription(TrackItem train, TrackItem next)
	{
	}

	public TrainController getTrainController()
	{
		return null;
	}
}
