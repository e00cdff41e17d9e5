/*
 * Keeps, for each track spline, the track items on it, which the trains search for their next item.
 * Trains add and remove themselves as they move or change track. Only the members other scripts
 * use are declared so far; the behaviour is not written yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackManager : MonoBehaviour
{
	public List<TrackData> tracks;

	public void AddTrackItem(TrackItem item)
	{
	}

	public void removeTrackItem(TrackItem item)
	{
	}

	public void refreshAllTrains(TrainController train)
	{
	}

	public void unsubscribeAll(TrainController train)
	{
	}
}
