/*
 * Keeps, for each track spline, the track items on it in order of distance (a vehicle after the
 * items at its own distance), and links each item to its neighbours (adjacent_track_items, by
 * Direction). Items add themselves at Start; vehicles remove and add themselves as they change
 * track. Every frame the vehicles' positions are read from their walkers and the order and links
 * are made right again. It also asks the trains to refresh their routes and drops a train's
 * subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrackManager : MonoBehaviour
{
	public List<TrackData> tracks = new List<TrackData>();

	public void AddTrackItem(TrackItem item)
	{
		TrackData data = tracks.Find(t => t.track == item.connected_track);
		if (data == null) {
			data = new TrackData { track = item.connected_track };
			tracks.Add(data);
		}
		if (!data.track_items.Contains(item)) {
			data.track_items.Add(item);
		}
		arrange(data);
	}

	public void removeTrackItem(TrackItem item)
	{
		foreach (TrackData data in tracks) {
			if (data.track_items.Remove(item)) {
				arrange(data);
			}
		}
		item.adjacent_track_items[0] = null;
		item.adjacent_track_items[1] = null;
	}

	public void refreshAllTrains(TrainController train)
	{
		foreach (TrainController other in FindObjectsOfType(typeof(TrainController))) {
			if (other != train && other.pathFinder != null) {
				other.pathFinder.refreshState = RefreshState.needs_refresh;
			}
		}
	}

	public void unsubscribeAll(TrainController train)
	{
		TrackItem train_item = train.GetComponent<TrackItem>();
		foreach (TrackData data in tracks) {
			foreach (TrackItem item in data.track_items) {
				for (int i = 0; i < item.getSubscribedNumber(); i++) {
					if (item.getSubscribedItem(i) == train_item) {
						item.removeSubscription(train_item, null);
						break;
					}
				}
			}
		}
		train.pathFinder.selected_path = null;
	}

	void arrange(TrackData data)
	{
		foreach (TrackItem item in data.track_items) {
			if (item.trackItemType == TrackItemType.Train || item.trackItemType == TrackItemType.Compartment) {
				item.track_position = item.GetComponent<SplineWalkerDistance>().Distance;
			}
		}
		data.track_items = data.track_items.OrderBy(item => item.track_position).ThenBy(item => item.trackItemType == TrackItemType.Train || item.trackItemType == TrackItemType.Compartment).ToList();
		for (int i = 0; i < data.track_items.Count; i++) {
			data.track_items[i].adjacent_track_items[(int)Direction.backward] = i > 0 ? data.track_items[i - 1] : null;
			data.track_items[i].adjacent_track_items[(int)Direction.forward] = i < data.track_items.Count - 1 ? data.track_items[i + 1] : null;
		}
	}

	void Update()
	{
		foreach (TrackData data in tracks) {
			arrange(data);
		}
	}
}
