/*
 * Drives one train's engine controller along the track splines and tracks the next track items
 * ahead of it (slots indexed like TrackItemType: track changer, speed limit, station, signal). It
 * owns the train's TrainPathFinder and its link to the first car. Only the members other scripts
 * use are declared so far; the behaviour is not written yet.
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

	public bool isReverse;

	public bool isPlayer;

	public bool isLog;

	public int target_station;

	public TrackItem[] track_item;

	public bool[] is_item_exist;

	public TrackItem[] connected_items;

	public string[] trainName;

	public string[] freightTrainName;

	public string expressName;

	public event TrainPathFinder.TrackItemCrossed trainSignalCrossed;

	public bool checkIfConnectingSpline()
	{
		return false;
	}

	public void MyUpdate(bool isActive)
	{
	}

	public void FlushNextTrackItems()
	{
	}

	public void reverseTrain()
	{
	}
}
