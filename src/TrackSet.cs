/*
 * Sits on the TrackSet object of a track scene: its station ids, its high-detail terrains, and the
 * lookups from station ids to station track items and platform ids. Only the members other scripts
 * use are declared so far; the behaviour is not written yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSet : MonoBehaviour
{
	public int[] stations;

	public GameObject[] high_terrains;

	public TrackItem getStation(int from_station, int to_station)
	{
		return null;
	}

	public TrackItem getStation(int from_station, int to_station, int platform_id)
	{
		return null;
	}

	public List<int> getPlatformIDs(int station_id)
	{
		return null;
	}
}
