/*
 * One entry of TrackManager.tracks: a track spline and the track items that lie on it.
 */
using System.Collections.Generic;

public class TrackData
{
	public CurvySpline track;

	public List<TrackItem> track_items = new List<TrackItem>();
}
