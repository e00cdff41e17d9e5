/*
 * Sits on the TrackSet object and lists the ids of the stations on that track set; Game spawns AI
 * trains at them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSetData : MonoBehaviour
{
	public List<int> stationIDs = new List<int>();
}
