/*
 * Finds a route for the train on this GameObject through a graph of TrackItems, reserves it, and
 * keeps the signals and reservations along it current. findAllPaths starts FindPath coroutines
 * that walk neighbouring items from the train, forking at track changes, and store each route that
 * reaches the target station in the matching direction in paths; the shared count
 * pathFinder_threads tells it when the walks have ended. selectPath ranks those routes by the
 * subscriptions on their items, getPermissionForPath queues the train on the chosen one, and
 * refreshPath turns signals green or red and records which train it waits on. A timer started from
 * Start repeats refresh or search, and track_item_crossed trims crossed items from the route,
 * releases their subscriptions and cancels any search in progress through the search counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrainPathFinder : MonoBehaviour
{
	/// <summary>
	/// Per-route record built by selectPath, index-aligned with paths: the worst state found along
	/// the route and the names of trains subscribed on its items.
	/// </summary>
	public class PathInfo
	{
		public PathSelectState path_state;

		public List<string> trains = new List<string>();

		public void AddTrain(string train)
		{
			trains.Add(train);
			makeDisticnt();
		}

		public void makeDisticnt()
		{
			trains = trains.Distinct().ToList();
		}
	}

	public delegate void FindPathDelegate();

	/// <summary>
	/// Ordered from best to worst: setPathState only ever raises a route's state, so this member
	/// order is the ranking selectPath uses, and reordering it changes which routes win.
	/// </summary>
	public enum PathSelectState
	{
		free,
		train,
		subscription,
		no_way
	}

	public delegate void TrackItemCrossed(TrackItem _item);

	/// <summary>
	/// Candidate routes from the last search; cleared when a new search starts and read by
	/// selectPath.
	/// </summary>
	public List<PathType> paths = new List<PathType>();

	/// <summary>
	/// The reserved route. Its first entry is dropped after selection and crossed items are removed
	/// in track_item_crossed, so path[0] is the next item ahead. While it is non-null, findAllPaths
	/// does not start.
	/// </summary>
	public PathType selected_path;

	public bool isTempTarget;

	public int temp_target;

	public List<PathInfo> path_info = new List<PathInfo>();

	public TrainController trainController;

	/// <summary>
	/// Number of FindPath walks still alive. A walk that steps on hands its slot to the child it
	/// starts, a fork adds one, and reaching the destination or a null neighbour subtracts one.
	/// </summary>
	private int pathFinder_threads;

	/// <summary>
	/// True after a search found at least one route that has not yet been taken; lets findAllPaths
	/// retry selection without searching again. Cleared on selection and in track_item_crossed.
	/// </summary>
	public bool isPossibilitiesFound;

	public PathFinderState train_state;

	public bool isFindingPath;

	/// <summary>
	/// Holds only the most recently started FindPath coroutine, so stopping it halts that one walk,
	/// not the earlier ones.
	/// </summary>
	private Coroutine pathFinderCoroutine;

	/// <summary>
	/// Counts the searches; track_item_crossed moves it on, which stops the search in progress.
	/// </summary>
	private int search;

	/// <summary>
	/// The train whose reservation or position blocks this one, set by selectPath and refreshPath;
	/// refreshPath clears it when the whole route is free.
	/// </summary>
	public TrainController dependantTrain;

	public string reason = string.Empty;

	public RefreshState refreshState;

	public event FindPathDelegate pathFoundEvent;

	public event TrackItemCrossed trackItemCrossed;

	public event TrackItemCrossed trackItemCrossedInPath;

	/// <summary>
	/// Reports whether the item lies ahead in the direction of travel: forward needs a larger track
	/// position, backward a smaller one. With the train at 10 and the item at 25, forward gives
	/// true and backward false; equal positions give false.
	/// </summary>
	private bool checkIfForward(TrackItem _item)
	{
		if (trainController.direction == Direction.forward)
		{
			if (trainController.current_position < _item.track_position)
			{
				return true;
			}
		}
		else if (trainController.current_position > _item.track_position)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks the item's subscriber queue in order and reports whether train1 comes before train2.
	/// Queue [B, A] with train1 = A and train2 = B gives false; a null item, or neither train
	/// queued, also gives false.
	/// </summary>
	public bool checkIfSubscribedBefore(TrackItem train1, TrackItem train2, TrackItem item)
	{
		if (item != null)
		{
			for (int i = 0; i < item.getSubscribedNumber(); i++)
			{
				if (item.getSubscribedItem(i) == train1)
				{
					return true;
				}
				if (item.getSubscribedItem(i) == train2)
				{
					return false;
				}
			}
		}
		return false;
	}

	public IEnumerator findAllPaths()
	{
		// Returns at once while reversing, during another search, or while a route is held, so a
		// train runs at most one search at a time.
		if (trainController.isReverse || isFindingPath || selected_path != null)
		{
			yield break;
		}
		isFindingPath = true;
		// Takes a ticket for this search. track_item_crossed increments search, and each
		// this_search != search check after a yield abandons a search that a crossing has
		// overtaken.
		int this_search = ++search;
		yield return null;
		if (this_search != search)
		{
			yield break;
		}
		if (selected_path != null)
		{
			GameController.trackManager.unsubscribeAll(trainController);
		}
		int destination_id = trainController.target_station;
		TrackItem _Train = GetComponent<TrackItem>();
		if (!isPossibilitiesFound)
		{
			paths.Clear();
			pathFinderCoroutine = null;
			isFindingPath = true;
			// One walk is live before the first FindPath starts. That walk begins at the train's
			// own TrackItem, which therefore becomes the first entry of every route.
			pathFinder_threads = 1;
			StartCoroutine(FindPath(destination_id, new PathType(), _Train, _Train.GetComponent<TrainController>().direction));
			// Polls once per frame until every walk has ended or a crossing has invalidated this
			// search.
			while (pathFinder_threads > 0 && this_search == search)
			{
				yield return null;
			}
			if (this_search != search)
			{
				yield break;
			}
			StopCoroutine(pathFinderCoroutine);
			isFindingPath = false;
			if (trainController.isLog)
			{
				Debug.Log("path finding done");
			}
			// An empty result leaves isPossibilitiesFound false, so the next call searches again.
			isPossibilitiesFound = paths.Count > 0;
		}
		yield return null;
		if (isPossibilitiesFound)
		{
			selected_path = selectPath();
		}
		if (isPossibilitiesFound)
		{
			// No acceptable route: the signal ahead is held red, and isPossibilitiesFound stays
			// true, so the next call skips the search and only retries selection.
			if (selected_path == null)
			{
				setNextSignalToRed();
			}
			else
			{
				isPossibilitiesFound = false;
				// Drops the train's own TrackItem from the front. The directions list loses its
				// first entry as well, so both lists keep the same indices.
				selected_path.path.RemoveAt(0);
				selected_path.path.TrimExcess();
				selected_path.directions.RemoveAt(0);
				selected_path.directions.TrimExcess();
				selected_path.removeTrains();
				// Consistency check: when the first remaining item is a station, the controller
				// should already record that same station. A mismatch is logged as an exception
				// but does not stop the flow.
				if (selected_path.path[0].trackItemType == TrackItemType.station)
				{
					if (!trainController.is_item_exist[(int)TrackItemType.station])
					{
						Debug.LogException(new Exception("train" + base.name + "station not found " + selected_path.path[0].name));
					}
					else if (trainController.track_item[(int)TrackItemType.station] != selected_path.path[0])
					{
						Debug.LogException(new Exception("train" + base.name + "station not the same " + selected_path.path[0].name));
					}
				}
				// Subscriptions must be in place before refreshPath, because refreshPath compares
				// each item's first subscriber with this train.
				getPermissionForPath(selected_path);
				yield return null;
				// An exception from refreshPath is only logged, so train_state still becomes
				// running and pathFoundEvent is still raised.
				try
				{
					refreshPath();
				}
				catch (Exception ex)
				{
					Debug.Log(ex.StackTrace);
				}
				train_state = PathFinderState.running;
				if (selected_path != null && this.pathFoundEvent != null)
				{
					this.pathFoundEvent();
				}
			}
		}
		isFindingPath = false;
		yield return null;
	}

	public static bool FindIfPathExists(TrackItem sttion, Direction direction)
	{
		return false;
	}

	/// <summary>
	/// One step of a walk: waits a frame, appends the node and its direction to this walk's route,
	/// then starts a child walk from the node's neighbour in the direction of travel. Each child
	/// gets a new PathType built from path, which is how forks carry separate routes.
	/// </summary>
	private IEnumerator FindPath(int dest, PathType path, TrackItem current_node, Direction direction)
	{
		yield return null;
		// A missing neighbour ends this walk without storing a route.
		if (current_node == null)
		{
			pathFinder_threads--;
		}
		else
		{
			path.Add(current_node, direction);
			switch (current_node.trackItemType)
			{
			// Fork point. The first child keeps straight on along the same track. A second child,
			// counted with pathFinder_threads++, starts only when the direction of travel matches
			// the connecting track's compatible direction for this end.
			case TrackItemType.trackchange:
			{
				pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction));
				// The end index comes from the object name: 0 for the item named CP000, 1 for
				// anything else.
				int end = current_node.gameObject.name == "CP000" ? 0 : 1;
				if (direction != current_node.transform.parent.GetComponent<ConnectingTrack>().directionCompatible[end])
				{
					break;
				}
				if (current_node.transform.parent.GetComponent<ConnectingTrack>().isSwappedDirection)
				{
					// The connecting track reverses travel, so the walk past it continues in the
					// opposite direction.
					direction = ((direction == Direction.forward) ? Direction.backward : Direction.forward);
				}
				// Switches to the item at the far end of the connecting track: 0 becomes 1 and 1
				// becomes 0.
				end = end == 0 ? 1 : 0;
				current_node = current_node.transform.parent.GetComponent<ConnectingTrack>().connectedTrackItems[end];
				pathFinder_threads++;
				pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node, direction));
				break;
			}
			case TrackItemType.speedlimit:
				pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction));
				break;
			case TrackItemType.station:
				// A station counts as the destination only when both its id and its direction
				// match. A station with another id, or facing the other way, is passed through
				// like any other item.
				if (current_node.GetComponent<StationController>().station_id == dest && current_node.GetComponent<StationController>().direction == direction)
				{
					if (trainController.isLog)
					{
						Debug.Log("station found in path finding " + current_node.name);
					}
					// Stores this walk's route and ends the walk, releasing its slot in
					// pathFinder_threads.
					paths.Add(new PathType(path));
					pathFinder_threads--;
				}
				else
				{
					pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction));
				}
				break;
			case TrackItemType.Signal:
				pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction));
				break;
			case TrackItemType.Train:
				pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction));
				break;
			case TrackItemType.Compartment:
				pathFinderCoroutine = StartCoroutine(FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction));
				break;
			}
		}
		yield return null;
		yield return null;
	}

	/// <summary>
	/// Sums the distance along the route up to the first signal. On the same spline it adds the
	/// difference in track position; when an item lies on another spline, it adds the whole length
	/// of that item's parent spline. Example: train at 10 on spline S with a signal at 40 on S
	/// gives 30. Returns 0 when there is no route, no signal, or an exception.
	/// </summary>
	public float getDistanceToSignal()
	{
		try
		{
			if (selected_path != null && selected_path.path.Count > 0)
			{
				float distance = 0f;
				CurvySpline track = trainController.current_track;
				float position = trainController.current_position;
				int i = 0;
				// On a connecting spline the start is the part of that spline: current_position
				// when moving forward, Length minus current_position otherwise (length 50,
				// position 20, backward gives 30). Counting then resumes from path[0]'s position,
				// starting at index 1.
				if (trainController.is_connecting_spline)
				{
					distance = ((trainController.direction != Direction.forward) ? Mathf.Abs(track.Length - trainController.current_position) : trainController.current_position);
					track = selected_path.path[0].connected_track;
					position = selected_path.path[0].track_position;
					i = 1;
				}
				else
				{
					track = trainController.current_track;
				}
				for (; i < selected_path.path.Count; i++)
				{
					if (selected_path.path[i].connected_track == track)
					{
						distance += Mathf.Abs(position - selected_path.path[i].track_position);
					}
					else
					{
						distance += selected_path.path[i].transform.parent.gameObject.GetComponent<CurvySpline>().Length;
						track = selected_path.path[i].connected_track;
					}
					position = selected_path.path[i].track_position;
					if (selected_path.path[i].trackItemType == TrackItemType.Signal)
					{
						return distance;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log(string.Empty + ex.StackTrace);
		}
		return 0f;
	}

	/// <summary>
	/// Uses the same summing as getDistanceToSignal but stops at the first speed limit. There is no
	/// catch here, so exceptions reach the caller.
	/// </summary>
	public float getDistanceToSpeedLimitItem()
	{
		if (selected_path != null && selected_path.path.Count > 0)
		{
			float distance = 0f;
			CurvySpline track = trainController.current_track;
			float position = trainController.current_position;
			int i = 0;
			if (trainController.is_connecting_spline)
			{
				distance = ((trainController.direction != Direction.forward) ? Mathf.Abs(track.Length - trainController.current_position) : trainController.current_position);
				track = selected_path.path[0].connected_track;
				position = selected_path.path[0].track_position;
				i = 1;
			}
			else
			{
				track = trainController.current_track;
			}
			for (; i < selected_path.path.Count; i++)
			{
				if (selected_path.path[i].connected_track == track)
				{
					distance += Mathf.Abs(position - selected_path.path[i].track_position);
				}
				else
				{
					distance += selected_path.path[i].transform.parent.gameObject.GetComponent<CurvySpline>().Length;
					track = selected_path.path[i].connected_track;
				}
				position = selected_path.path[i].track_position;
				if (selected_path.path[i].trackItemType == TrackItemType.speedlimit)
				{
					return distance;
				}
			}
		}
		return 0f;
	}

	/// <summary>
	/// Sums over the whole route, so the result is the distance to its last item, the destination
	/// station. Only the spline-length lookup is guarded; a failure there adds nothing for that
	/// step.
	/// </summary>
	public float getDistanceToStation()
	{
		if (selected_path == null || selected_path.path.Count <= 0)
		{
			return 0f;
		}
		float distance = 0f;
		CurvySpline track = trainController.current_track;
		float position = trainController.current_position;
		int i = 0;
		if (trainController.is_connecting_spline)
		{
			distance = ((trainController.direction != Direction.forward) ? Mathf.Abs(track.Length - trainController.current_position) : trainController.current_position);
			track = selected_path.path[0].connected_track;
			position = selected_path.path[0].track_position;
			i = 1;
		}
		else
		{
			track = trainController.current_track;
		}
		for (; i < selected_path.path.Count; i++)
		{
			if (selected_path.path[i].connected_track == track)
			{
				distance += Mathf.Abs(position - selected_path.path[i].track_position);
			}
			else
			{
				try
				{
					distance += selected_path.path[i].transform.parent.gameObject.GetComponent<CurvySpline>().Length;
				}
				catch (Exception ex)
				{
					Debug.Log(ex.StackTrace);
				}
				track = selected_path.path[i].connected_track;
			}
			position = selected_path.path[i].track_position;
		}
		return distance;
	}

	/// <summary>
	/// Finds the first track change on the route that meets all of these: getSwitchState is true
	/// for this train, it is on the same spline as the track change the controller records, and it
	/// lies ahead. It then returns the difference in position between the train and that recorded
	/// item.
	/// </summary>
	public float getDistanceToTrackChangeItem()
	{
		try
		{
			if (selected_path != null && selected_path.path.Count > 0)
			{
				for (int i = 0; i < selected_path.path.Count; i++)
				{
					if (selected_path.path[i].trackItemType == TrackItemType.trackchange && selected_path.path[i].gameObject.transform.parent.GetComponent<ConnectingTrack>().getSwitchState(GetComponent<TrackItem>()) && trainController.track_item[(int)TrackItemType.trackchange].connected_track == selected_path.path[i].connected_track && checkIfForward(selected_path.path[i]))
					{
						return Mathf.Abs(trainController.track_item[(int)TrackItemType.trackchange].track_position - trainController.current_position);
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.StackTrace.ToString());
		}
		return 0f;
	}

	/// <summary>
	/// Distance to a given item on the route. Leading entries already marked crossed by itemCrossed
	/// are skipped before summing, and the result is 0 when the item is not found after them.
	/// </summary>
	public float getDistanceToTrackChangeItem(TrackItem _item)
	{
		try
		{
			if (selected_path != null && selected_path.path.Count > 0)
			{
				float distance = 0f;
				CurvySpline track = trainController.current_track;
				float position = trainController.current_position;
				int i = 0;
				if (trainController.is_connecting_spline)
				{
					distance = ((trainController.direction == Direction.forward) ? Mathf.Abs(track.Length - trainController.current_position) : trainController.current_position);
					for (; i < selected_path.path.Count && selected_path.directions[i].isCrossed; i++)
					{
					}
					track = selected_path.path[i].connected_track;
					position = selected_path.path[i].track_position;
				}
				else
				{
					for (; i < selected_path.path.Count && selected_path.directions[i].isCrossed; i++)
					{
					}
					track = trainController.current_track;
				}
				for (; i < selected_path.path.Count; i++)
				{
					if (selected_path.path[i].connected_track == track)
					{
						distance += Mathf.Abs(position - selected_path.path[i].track_position);
					}
					else
					{
						distance += selected_path.path[i].transform.parent.gameObject.GetComponent<CurvySpline>().Length;
						track = selected_path.path[i].connected_track;
					}
					position = selected_path.path[i].track_position;
					if (selected_path.path[i] == _item)
					{
						return distance;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.StackTrace.ToString());
		}
		return 0f;
	}

	/// <summary>
	/// Returns the first item of a kind that getPermissionForPath subscribes to: track change,
	/// signal or station. refreshPath reads another train's queue through it.
	/// </summary>
	public TrackItem getFirstSubscribedItem()
	{
		if (selected_path != null)
		{
			for (int i = 0; i < selected_path.path.Count; i++)
			{
				if (selected_path.path[i].trackItemType == TrackItemType.trackchange || selected_path.path[i].trackItemType == TrackItemType.Signal || selected_path.path[i].trackItemType == TrackItemType.station)
				{
					return selected_path.path[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the item after from on the route, or null when from is last or absent. The caller
	/// must ensure selected_path is set; track_item_crossed checks this before calling.
	/// </summary>
	private TrackItem getNextItem(TrackItem from)
	{
		bool found = false;
		if (selected_path.path != null)
		{
			for (int i = 0; i < selected_path.path.Count; i++)
			{
				if (found)
				{
					return selected_path.path[i];
				}
				if (selected_path.path[i] == from)
				{
					found = true;
				}
			}
		}
		return null;
	}

	public TrackItem getNextSignalItem()
	{
		if (selected_path != null)
		{
			try
			{
				for (int i = 0; i < selected_path.path.Count; i++)
				{
					if (selected_path.path[i].trackItemType == TrackItemType.Signal)
					{
						return selected_path.path[i];
					}
				}
			}
			catch (Exception)
			{
			}
		}
		return null;
	}

	public TrackItem getNextSpeedLimitItem()
	{
		if (selected_path != null)
		{
			try
			{
				for (int i = 0; i < selected_path.path.Count; i++)
				{
					if (selected_path.path[i].trackItemType == TrackItemType.speedlimit)
					{
						return selected_path.path[i];
					}
				}
			}
			catch (Exception)
			{
			}
		}
		return null;
	}

	/// <summary>
	/// The last route item is the destination. An empty list throws inside the try and yields null.
	/// </summary>
	public TrackItem getNextStationItem()
	{
		if (selected_path != null)
		{
			try
			{
				return selected_path.path[selected_path.path.Count - 1];
			}
			catch (Exception)
			{
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same test as getDistanceToTrackChangeItem, and also requires that the controller
	/// records a track change at all. Failures are passed to FeatureManager.handleException.
	/// </summary>
	public TrackItem getNextTrackChangeItem()
	{
		if (selected_path != null)
		{
			try
			{
				for (int i = 0; i < selected_path.path.Count; i++)
				{
					if (selected_path.path[i].trackItemType == TrackItemType.trackchange && selected_path.path[i].gameObject.transform.parent.GetComponent<ConnectingTrack>().getSwitchState(GetComponent<TrackItem>()) && trainController.is_item_exist[(int)TrackItemType.trackchange] && trainController.track_item[(int)TrackItemType.trackchange].connected_track == selected_path.path[i].connected_track && checkIfForward(selected_path.path[i]))
					{
						return selected_path.path[i];
					}
				}
			}
			catch (Exception ex)
			{
				FeatureManager.handleException(ex.StackTrace.ToString());
			}
		}
		return null;
	}

	/// <summary>
	/// Queues this train on every track change, signal and station along the route. Other item
	/// types are left untouched.
	/// </summary>
	public void getPermissionForPath(PathType current_path)
	{
		bool setSignalsRed = true;
		for (int i = 0; i < current_path.path.Count; i++)
		{
			switch (current_path.path[i].trackItemType)
			{
			case TrackItemType.trackchange:
				// A track change is subscribed together with the following route item, or null
				// when it is last. track_item_crossed releases it with the same pair.
				if (i + 1 < current_path.path.Count)
				{
					current_path.path[i].subscribe(GetComponent<TrackItem>(), current_path.path[i + 1]);
				}
				else
				{
					current_path.path[i].subscribe(GetComponent<TrackItem>(), null);
				}
				break;
			case TrackItemType.station:
				if (current_path.path[i].getSubscribedNumber() == 0)
				{
					current_path.path[i].subscribe(GetComponent<TrackItem>(), null);
				}
				else
				{
					current_path.path[i].subscribe(GetComponent<TrackItem>(), null);
				}
				break;
			case TrackItemType.Signal:
				if (setSignalsRed)
				{
					// Each subscribed signal is set red here; refreshPath later decides which of
					// them turn green.
					current_path.path[i].GetComponent<SignalController>().state = SignalState.Red;
				}
				if (current_path.path[i].getSubscribedNumber() == 0)
				{
					current_path.path[i].subscribe(GetComponent<TrackItem>(), null);
				}
				else
				{
					current_path.path[i].subscribe(GetComponent<TrackItem>(), null);
				}
				break;
			default:
			case TrackItemType.speedlimit:
			case TrackItemType.Train:
				break;
			}
		}
	}

	/// <summary>
	/// Marks every route entry equal to the item as crossed;
	/// getDistanceToTrackChangeItem(TrackItem) skips such entries at the front.
	/// </summary>
	public void itemCrossed(TrackItem _item)
	{
		if (selected_path != null)
		{
			for (int i = 0; i < selected_path.path.Count; i++)
			{
				if (selected_path.path[i] == _item)
				{
					selected_path.directions[i].isCrossed = true;
				}
			}
		}
	}

	public void ItemCrossedEvent(TrackItem _item)
	{
		if (this.trackItemCrossed != null)
		{
			this.trackItemCrossed(_item);
		}
	}

	/// <summary>
	/// Walks the route from the front, collecting signals that this train heads the queue for,
	/// until it meets a blocker: another train next to a route item in the route direction, a
	/// signal or station first subscribed by another train, or a track change held by another train
	/// where compareWithFirstElement is false. With no blocker, every collected signal turns green;
	/// otherwise all but the last one do.
	/// </summary>
	public void refreshPath()
	{
		List<SignalController> signals = new List<SignalController>();
		bool allGreen = false;
		if (trainController.isLog)
		{
			Debug.Log("Refresh Called");
		}
		// Resets before deciding: with no route, the signal the controller records ahead goes red;
		// with a route, the first signal on it goes red.
		setNextSignalToRed();
		if (selected_path != null)
		{
			setNextSignalToRed(isSelected: true);
			for (int i = 0; i < selected_path.path.Count; i++)
			{
				if (selected_path.path[i].adjacent_track_items[(int)selected_path.directions[i].direction] != null && (selected_path.path[i].adjacent_track_items[(int)selected_path.directions[i].direction].trackItemType == TrackItemType.Train || selected_path.path[i].adjacent_track_items[(int)selected_path.directions[i].direction].trackItemType == TrackItemType.Compartment))
				{
					TrainController otherTrain = selected_path.path[i].adjacent_track_items[(int)selected_path.directions[i].direction].getTrainController();
					reason = otherTrain.name;
					// This train's own body next to the route is ignored, and the scan goes on.
					if (otherTrain.gameObject != base.gameObject)
					{
						// The nested checks only write log messages; what this branch actually
						// changes is train_state and dependantTrain just below.
						if (otherTrain.direction == selected_path.directions[i].direction)
						{
							if (otherTrain.pathFinder.selected_path != null)
							{
								if (checkIfSubscribedBefore(GetComponent<TrackItem>(), otherTrain.GetComponent<TrackItem>(), otherTrain.pathFinder.getFirstSubscribedItem()))
								{
									if (otherTrain.pathFinder.train_state == PathFinderState.subscription_stop || otherTrain.pathFinder.train_state == PathFinderState.track_change_stop)
									{
										Debug.Log(otherTrain.name + " is in front, so" + trainController.name + " unsubscribed the path");
										if (trainController.checkIfConnectingSpline())
										{
										}
									}
									else
									{
										Debug.Log(base.name + "- Refresh : tried to clear path while running");
									}
								}
							}
							else if (otherTrain.pathFinder.train_state == PathFinderState.subscription_stop || otherTrain.pathFinder.train_state == PathFinderState.track_change_stop)
							{
								if (!trainController.checkIfConnectingSpline())
								{
								}
							}
							else
							{
								Debug.Log(base.name + "-Refresh : tried to clear path while running");
							}
						}
						// A train found with at most two collected signals stops this train: 0, 1
						// or 2 signals give train_stop, while 3 or more leave the state as it was.
						if (signals.Count <= 2)
						{
							train_state = PathFinderState.train_stop;
						}
						dependantTrain = otherTrain;
						break;
					}
				}
				if (selected_path.path[i].trackItemType == TrackItemType.Signal || selected_path.path[i].trackItemType == TrackItemType.station)
				{
					// Another train is first in this item's queue, so the scan stops and that
					// train becomes dependantTrain; signals after this point stay as they are.
					if (selected_path.path[i].getSubscribedNumber() > 0 && selected_path.path[i].getSubscribedItem(0) != GetComponent<TrackItem>())
					{
						if (trainController.isLog)
						{
							Debug.Log(trainController.name + "- Refresh: Signal/Station Wait" + selected_path.path[i].name);
						}
						dependantTrain = selected_path.path[i].getSubscribedItem(0).getTrainController();
						break;
					}
					if (selected_path.path[i].trackItemType == TrackItemType.Signal)
					{
						signals.Add(selected_path.path[i].GetComponent<SignalController>());
					}
				}
				else if (selected_path.path[i].trackItemType == TrackItemType.trackchange && selected_path.path[i].getSubscribedNumber() > 0 && selected_path.path[i].getSubscribedItem(0) != GetComponent<TrackItem>() && !selected_path.path[i].transform.parent.GetComponent<ConnectingTrack>().compareWithFirstElement(GetComponent<TrackItem>(), selected_path.path[i]))
				{
					if (trainController.isLog)
					{
						Debug.Log(trainController.name + "- Refresh: Track Changer Wait" + selected_path.path[i].transform.parent.name);
					}
					dependantTrain = selected_path.path[i].getSubscribedItem(0).getTrainController();
					break;
				}
				// Reaching the last item means nothing blocked the route.
				if (i == selected_path.path.Count - 1)
				{
					if (trainController.isLog)
					{
						Debug.Log(trainController.name + "- Refresh: Full Free/all green");
					}
					for (int j = 0; j < signals.Count; j++)
					{
						signals[j].changeSignalState(SignalState.Green, base.name + ":" + signals[j].name);
					}
					dependantTrain = null;
					allGreen = true;
				}
			}
			if (!allGreen)
			{
				if (signals.Count > 0)
				{
					for (int k = 0; k < signals.Count; k++)
					{
						// The last collected signal is left unchanged, so the signal nearest the
						// blocking point keeps the state it had. Example: with S1 and S2 collected
						// before a blocker, S1 turns green and S2 is not touched here.
						if (k < signals.Count - 1)
						{
							signals[k].changeSignalState(SignalState.Green, base.name);
						}
					}
				}
				else
				{
					setNextSignalToRed();
				}
			}
		}
	}

	/// <summary>
	/// Endless timer. Unless the state is recently_refreshed, it refreshes the held route or starts
	/// a search. It then waits 4 s, and if nothing changed the state meanwhile, sets it to
	/// not_refreshed.
	/// </summary>
	private IEnumerator refreshTimer()
	{
		while (true)
		{
			if (refreshState != RefreshState.recently_refreshed)
			{
				if (selected_path != null)
				{
					refreshPath();
				}
				else
				{
					StartCoroutine(findAllPaths());
				}
			}
			refreshState = RefreshState.recently_refreshed;
			yield return new WaitForSeconds(4f);
			if (refreshState == RefreshState.recently_refreshed)
			{
				refreshState = RefreshState.not_refreshed;
			}
			// Without a route, this polls every 2 s and starts no new search until a route appears
			// or refreshState is changed from outside. With a route, it waits a random 1.1 to 2.2
			// s plus a frame, then loops back to refresh.
			while (refreshState == RefreshState.not_refreshed)
			{
				if (selected_path == null)
				{
					yield return new WaitForSeconds(2f);
					continue;
				}
				yield return new WaitForSeconds(UnityEngine.Random.Range(1.1f, 2.2f));
				yield return null;
				break;
			}
		}
	}

	/// <summary>
	/// Rates each route from index 1, past the train's own item. A subscribed track change or
	/// signal marks it subscription and records the subscriber names. A subscribed station, or
	/// another train next to a free station, marks it no_way and stops the scan. The first free
	/// route wins; after that comes the subscription route with the fewest distinct names.
	/// </summary>
	public PathType selectPath()
	{
		path_info.Clear();
		for (int i = 0; i < paths.Count; i++)
		{
			paths[i].stations.Clear();
			path_info.Add(new PathInfo());
			path_info[i].path_state = PathSelectState.free;
			for (int j = 1; j < paths[i].path.Count; j++)
			{
				switch (paths[i].path[j].trackItemType)
				{
				case TrackItemType.trackchange:
				{
					if (paths[i].path[j].getSubscribedNumber() == 0)
					{
						break;
					}
					setPathState(PathSelectState.subscription, i);
					int k = 0;
					while (k < paths[i].path[j].getSubscribedNumber())
					{
						path_info[i].trains.Add(paths[i].path[j].getSubscribedItem(k).name);
						k++;
					}
					// dependantTrain ends up as the first subscriber of the last blocked item
					// scanned, across all routes; it is cleared only when a free route is
					// returned.
					dependantTrain = paths[i].path[j].getSubscribedItem(0).getTrainController();
					break;
				}
				case TrackItemType.station:
					if (paths[i].path[j].getSubscribedNumber() != 0)
					{
						if (trainController.isLog)
						{
							Debug.Log(i + "not selected, station subscribed by train" + paths[i].path[j].getSubscribedItem(0).name + "   platform:" + paths[i].path[paths[i].path.Count - 1].GetComponent<StationController>().platform_id);
						}
						setPathState(PathSelectState.no_way, i);
						// Setting j to Count ends the scan of this route.
						j = paths[i].path.Count;
					}
					else
					{
						// Any exception in these neighbour checks is swallowed, and the route
						// keeps the state it had.
						try
						{
							if (paths[i].path[j].adjacent_track_items[(int)Direction.forward] != null && (paths[i].path[j].adjacent_track_items[(int)Direction.forward].trackItemType == TrackItemType.Train || paths[i].path[j].adjacent_track_items[(int)Direction.forward].trackItemType == TrackItemType.Compartment) && paths[i].path[j].adjacent_track_items[(int)Direction.forward].getTrainController() != trainController)
							{
								if (trainController.isLog)
								{
									Debug.Log(i + "not selected due to Station with train nearby" + paths[i].path[j].adjacent_track_items[(int)Direction.forward].getTrainController().name + "   platform:" + paths[i].path[paths[i].path.Count - 1].GetComponent<StationController>().platform_id);
								}
								setPathState(PathSelectState.no_way, i);
								j = paths[i].path.Count;
							}
						}
						catch (Exception)
						{
						}
						try
						{
							if (paths[i].path[j].adjacent_track_items[(int)Direction.backward] != null && (paths[i].path[j].adjacent_track_items[(int)Direction.backward].trackItemType == TrackItemType.Train || paths[i].path[j].adjacent_track_items[(int)Direction.backward].trackItemType == TrackItemType.Compartment) && paths[i].path[j].adjacent_track_items[(int)Direction.backward].getTrainController() != trainController)
							{
								if (trainController.isLog)
								{
									Debug.Log(i + "not selected due to Station with train nearby" + paths[i].path[j].adjacent_track_items[(int)Direction.backward].getTrainController().name + "   platform:" + paths[i].path[paths[i].path.Count - 1].GetComponent<StationController>().platform_id);
								}
								setPathState(PathSelectState.no_way, i);
								j = paths[i].path.Count;
							}
						}
						catch (Exception)
						{
						}
					}
					break;
				case TrackItemType.Signal:
				{
					if (paths[i].path[j].getSubscribedNumber() == 0)
					{
						break;
					}
					setPathState(PathSelectState.subscription, i);
					int l = 0;
					while (l < paths[i].path[j].getSubscribedNumber())
					{
						path_info[i].trains.Add(paths[i].path[j].getSubscribedItem(l).name);
						l++;
					}
					dependantTrain = paths[i].path[j].getSubscribedItem(0).getTrainController();
					break;
				}
				}
			}
		}
		for (int i = 0; i < path_info.Count; i++)
		{
			if (path_info[i].path_state == PathSelectState.free)
			{
				dependantTrain = null;
				return paths[i];
			}
		}
		int fewest_path = -1;
		// Starts at 100, so only a subscription route with fewer than 100 distinct names can be
		// picked. Routes with 3 and 1 names pick the one with 1.
		int fewest_trains = 100;
		for (int i = 0; i < paths.Count; i++)
		{
			if (path_info[i].path_state == PathSelectState.subscription)
			{
				path_info[i].makeDisticnt();
				if (fewest_trains > path_info[i].trains.Count)
				{
					fewest_trains = path_info[i].trains.Count;
					fewest_path = i;
				}
			}
		}
		// A train that is not the player gives up when even the best route has more than two other
		// trains. When no route is in subscription, fewest_trains stays 100, so only a player
		// train reaches the loops below.
		if (!trainController.isPlayer && fewest_trains > 2)
		{
			return null;
		}
		if (fewest_path != -1)
		{
			if (trainController.isPlayer)
			{
				Debug.Log("seelcted path: " + fewest_path + "subscription");
			}
			return paths[fewest_path];
		}
		for (int i = 0; i < paths.Count; i++)
		{
			if (path_info[i].path_state == PathSelectState.train)
			{
				if (trainController.isPlayer)
				{
					Debug.Log("seelcted path: " + i + "train between");
				}
				return paths[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Without isSelected, this acts only when no route is held, turning the signal the controller
	/// records red. With isSelected, it turns the first signal on the held route red.
	/// </summary>
	public void setNextSignalToRed(bool isSelected = false)
	{
		if (!isSelected)
		{
			if (selected_path == null && GetComponent<TrainController>().is_item_exist[(int)TrackItemType.Signal])
			{
				GetComponent<TrainController>().track_item[(int)TrackItemType.Signal].GetComponent<SignalController>().changeSignalState(SignalState.Red, base.name);
			}
			return;
		}
		if (selected_path != null)
		{
			for (int i = 0; i < selected_path.path.Count; i++)
			{
				if (selected_path.path[i].trackItemType == TrackItemType.Signal)
				{
					selected_path.path[i].GetComponent<SignalController>().changeSignalState(SignalState.Red, base.name);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Raises a route's state but never lowers it. Example: subscription followed by free stays
	/// subscription, while no_way replaces subscription.
	/// </summary>
	public void setPathState(PathSelectState state, int i)
	{
		if (state > path_info[i].path_state)
		{
			path_info[i].path_state = state;
		}
	}

	/// <summary>
	/// train_state stays no_path until findAllPaths selects a route. The timer starts one frame
	/// after the controller reference is taken.
	/// </summary>
	private IEnumerator Start()
	{
		refreshState = RefreshState.recently_refreshed;
		train_state = PathFinderState.no_path;
		trainController = base.gameObject.GetComponent<TrainController>();
		yield return null;
		StartCoroutine(refreshTimer());
	}

	/// <summary>
	/// A crossing invalidates any running search: bumping search makes findAllPaths exit at its
	/// next check, and the current FindPath coroutine is stopped.
	/// </summary>
	public void track_item_crossed(TrackItem item, TrackItem _train)
	{
		isPossibilitiesFound = false;
		search++;
		if (isFindingPath)
		{
			if (pathFinderCoroutine != null)
			{
				StopCoroutine(pathFinderCoroutine);
			}
			isFindingPath = false;
		}
		if (selected_path != null && selected_path.path.Count > 0 && selected_path.path.Exists((TrackItem element) => element == item))
		{
			if (this.trackItemCrossedInPath != null)
			{
				this.trackItemCrossedInPath(item);
			}
			if (item.trackItemType == TrackItemType.trackchange)
			{
				if (trainController.isLog)
				{
					Debug.Log("try unsubscribing track change" + item.name + " index:" + selected_path.path.IndexOf(item) + "  item at index:" + selected_path.path[selected_path.path.IndexOf(item)].name);
				}
				// Releases the track change with the same following item it was subscribed with in
				// getPermissionForPath.
				if (getNextItem(item) != null)
				{
					item.removeSubscription(_train, getNextItem(item));
				}
				else
				{
					item.removeSubscription(_train, null);
				}
			}
			else
			{
				// Expects this train to be first in the item's queue and the item to be at the
				// front of the route; violations are only logged, and the subscription is released
				// regardless.
				if (item.getSubscribedNumber() > 0 && item.getSubscribedItem(0) != _train)
				{
					Debug.LogException(new Exception("train" + _train.name + "not the first to subscribe, yet crossed first"));
				}
				if (selected_path.path[0] != item && selected_path.path[0].trackItemType != TrackItemType.trackchange)
				{
					Debug.LogException(new Exception("train" + _train.name + "not the first item in the list: " + selected_path.path[0].name));
				}
				item.removeSubscription(_train, null);
			}
			// The direction entry is removed first, because IndexOf must run before path.Remove
			// shifts the indices.
			selected_path.directions.RemoveAt(selected_path.path.IndexOf(item));
			selected_path.path.Remove(item);
			selected_path.path.TrimExcess();
			selected_path.directions.TrimExcess();
			// Every train is refreshed so others can claim what this train just released.
			GameController.trackManager.refreshAllTrains(null);
		}
		if (this.trackItemCrossed != null)
		{
			ItemCrossedEvent(item);
		}
	}
}
