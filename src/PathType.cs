/*
 * A route found by TrainPathFinder: the track items in order, with a PathDirection entry for each
 * at the same index. Add appends an item with its direction. The copy constructor gives the copy
 * lists of its own, and new direction entries too, so branches of the search do not share state.
 * removeTrains drops train and car items together with their direction entries.
 */
using System.Collections.Generic;

public class PathType
{
	public List<TrackItem> path = new List<TrackItem>();

	public List<PathDirection> directions = new List<PathDirection>();

	public List<TrackItem> stations = new List<TrackItem>();

	public PathType()
	{
	}

	public PathType(PathType other)
	{
		path = new List<TrackItem>(other.path);
		directions = new List<PathDirection>(other.directions.Count);
		for (int i = 0; i < other.directions.Count; i++)
		{
			directions.Add(new PathDirection { direction = other.directions[i].direction, isCrossed = other.directions[i].isCrossed });
		}
		stations = new List<TrackItem>(other.stations);
	}

	public void Add(TrackItem item, Direction direction)
	{
		path.Add(item);
		directions.Add(new PathDirection { direction = direction });
	}

	public void removeTrains()
	{
		for (int i = path.Count - 1; i >= 0; i--)
		{
			if (path[i].trackItemType == TrackItemType.Train || path[i].trackItemType == TrackItemType.Compartment)
			{
				path.RemoveAt(i);
				directions.RemoveAt(i);
			}
		}
	}
}
