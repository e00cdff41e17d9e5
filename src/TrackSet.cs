/*
 * Sits on the TrackSet object of a track scene: its station ids in line order (the termini at [0]
 * and [3]), its high-detail terrains, and the lookups from station ids to the station track items
 * below it and to their platform ids. Every main track runs forward from the first station to the
 * last, so a station item faces forward for a later station and backward for an earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSet : MonoBehaviour
{
	public int[] stations;

	public GameObject[] high_terrains;

	/// <summary>
	/// A station item of from_station facing to_station on a platform that no train stands at (no
	/// train or car item next to it), or null.
	/// </summary>
	public TrackItem getStation(int from_station, int to_station)
	{
		foreach (StationController station in GetComponentsInChildren<StationController>()) {
			TrackItem item = station.GetComponent<TrackItem>();
			if (station.station_id == from_station && station.direction == facing(from_station, to_station)
				&& !isVehicle(item.adjacent_track_items[0]) && !isVehicle(item.adjacent_track_items[1])) {
				return item;
			}
		}
		return null;
	}

	public TrackItem getStation(int from_station, int to_station, int platform_id)
	{
		foreach (StationController station in GetComponentsInChildren<StationController>()) {
			if (station.station_id == from_station && station.platform_id == platform_id && station.direction == facing(from_station, to_station)) {
				return station.GetComponent<TrackItem>();
			}
		}
		return null;
	}

	public List<int> getPlatformIDs(int station_id)
	{
		List<int> ids = new List<int>();
		foreach (StationController station in GetComponentsInChildren<StationController>()) {
			if (station.station_id == station_id && !ids.Contains(station.platform_id)) {
				ids.Add(station.platform_id);
			}
		}
		return ids;
	}

	Direction facing(int from_station, int to_station)
	{
		return to_station > from_station ? Direction.forward : Direction.backward;
	}

	bool isVehicle(TrackItem item)
	{
		return item != null && (item.trackItemType == TrackItemType.Train || item.trackItemType == TrackItemType.Compartment);
	}
}
