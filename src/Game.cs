/*
 * Builds the playable run once the scene objects exist. Start resets shared state, applies volume
 * and crowd settings, and then launches SpawnPlayer and SpawnEnemy in the same frame, so the two
 * interleave at their yields. SpawnPlayer builds the player train from gameData, starts path
 * finding and waits until a path is selected. SpawnEnemy places AI trains between nearby stations
 * and gives each a unique name, then raises isInitialised. Most state sits in static fields, and
 * trackSet, trackSetData, gameData, trainManager, trainSpawner and GameScene must be filled before
 * Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
	public GameObject trainReference;

	/// <summary>
	/// Root body of the player's train, as returned by trainManager; SpawnPlayer gives it a
	/// PlayerTrainManager.
	/// </summary>
	public static GameObject player;

	/// <summary>
	/// Station id of the station SpawnEnemy is currently placing an AI train at.
	/// </summary>
	public static int current;

	/// <summary>
	/// Every AI train body that SpawnEnemy creates; nothing in this class clears it.
	/// </summary>
	public static List<GameObject> AITrains = new List<GameObject>();

	public static GameObject GameScene;

	public static TrackSet trackSet;

	public static TrainPathFinder pathfinder;

	public static TierData tierData;

	/// <summary>
	/// Index into gameData.stations of the player's next stop; it starts at 1 because entry 0 is
	/// the start.
	/// </summary>
	public static int next_station_index;

	/// <summary>
	/// Final item of the player's selected path; Update copies it into next_station_public.
	/// </summary>
	public static TrackItem target_station;

	public TrackItem next_station_public;

	/// <summary>
	/// Count of entries in gameData.stations, including the starting station.
	/// </summary>
	public static int total_target_stations;

	public static TrainManager trainManager;

	public static TrainSpawner trainSpawner;

	/// <summary>
	/// Result of getUniqueID, read right after each call to index a name array.
	/// </summary>
	private static int uniqueID;

	public static InputController inputController;

	public static MessagingSystem messagingSystem;

	public static CrashManager crashManager;

	public static WeatherInitialiser weatherInitialiser;

	public static PlayerTrainManager playerTrainManager;

	public static List<int> stationIDs = new List<int>();

	/// <summary>
	/// Platform id lists, one per station in stationIDs order.
	/// </summary>
	public static List<List<int>> platformIds = new List<List<int>>();

	public static int total_stations;

	public static TrackSetData trackSetData;

	public static GameObject RenderTrainCam;

	public static GameObject RenderCamTarget;

	public static Text camTargetCount;

	public static TextMesh RenderCamText;

	public bool _random = true;

	public static GameObject mainCanvas;

	public static int compartment_count;

	public static GameData gameData;

	public static TrackItem currentStation;

	/// <summary>
	/// Length budget left on the player train: 80 minus the engine length and the car lengths.
	/// </summary>
	public static float total_val = 0f;

	public static PeopleManager peopleManager;

	public static GameObject loadingScreenMenu;

	public static bool isInitialised = false;

	public static GameObject loadingScreenGame;

	/// <summary>
	/// Name indices already given out: slot 0 holds freight names and slot 1 holds passenger names.
	/// Start creates both lists.
	/// </summary>
	public static List<int>[] usedIDs = new List<int>[2];

	/// <summary>
	/// 1 for a passenger player train, 2 for any other car type.
	/// </summary>
	public static int rev_value;

	/// <summary>
	/// Length of (cars + 1) compartments of the player's car type.
	/// </summary>
	public static float dist_value;

	public static float engine_val;

	public static float masterVolume;

	public int row;

	/// <summary>
	/// Draws a random index in [0, length) and compares it with usedIDs[type]. On a clash it
	/// recurses with a fresh draw; otherwise it stores the index in uniqueID and records it. The
	/// caller must keep the count of used ids below length, or no draw can succeed.
	/// </summary>
	private void getUniqueID(int type, int length)
	{
		int candidate = UnityEngine.Random.Range(0, length);
		if (usedIDs[type].Count == 0)
		{
			uniqueID = candidate;
			usedIDs[type].Add(uniqueID);
		}
		else
		{
			for (int i = 0; i < usedIDs[type].Count; i++)
			{
				if (usedIDs[type][i] == candidate)
				{
					getUniqueID(type, length);
					break;
				}
				// Reached only when no earlier entry matched, because a match breaks out of the
				// loop first.
				if (i == usedIDs[type].Count - 1)
				{
					uniqueID = candidate;
					usedIDs[type].Add(uniqueID);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sets the preview camera's field of view and the positions of its renderTop and renderBottom
	/// children per aspectRatio, for values 0, 1 and 2, with any other value using the last set. As
	/// the field of view narrows from 76.5 to 60.7, both children move closer to the centre line.
	/// </summary>
	private void RenderCamInit()
	{
		if (InputController.aspectRatio == 0)
		{
			RenderTrainCam.GetComponent<Camera>().fieldOfView = 76.5f;
			RenderTrainCam.transform.FindChild("renderBottom").transform.localPosition = new Vector3(0f, -0.713f, 0.91f);
			RenderTrainCam.transform.FindChild("renderTop").transform.localPosition = new Vector3(0f, 0.564f, 0.909f);
		}
		else if (InputController.aspectRatio == 1)
		{
			RenderTrainCam.GetComponent<Camera>().fieldOfView = 69.9f;
			RenderTrainCam.transform.FindChild("renderBottom").transform.localPosition = new Vector3(0f, -0.62f, 0.91f);
			RenderTrainCam.transform.FindChild("renderTop").transform.localPosition = new Vector3(0f, 0.474f, 0.909f);
		}
		else if (InputController.aspectRatio == 2)
		{
			RenderTrainCam.GetComponent<Camera>().fieldOfView = 66.2f;
			RenderTrainCam.transform.FindChild("renderBottom").transform.localPosition = new Vector3(0f, -0.592f, 0.91f);
			RenderTrainCam.transform.FindChild("renderTop").transform.localPosition = new Vector3(0f, 0.44f, 0.909f);
		}
		else
		{
			RenderTrainCam.GetComponent<Camera>().fieldOfView = 60.7f;
			RenderTrainCam.transform.FindChild("renderBottom").transform.localPosition = new Vector3(0f, -0.541f, 0.91f);
			RenderTrainCam.transform.FindChild("renderTop").transform.localPosition = new Vector3(0f, 0.404f, 0.909f);
		}
	}

	/// <summary>
	/// Applies the saved sound1 level as the global volume. GetFloat returns 0 when the key is
	/// absent, so a run with no saved level starts silent.
	/// </summary>
	private void SoundInit()
	{
		masterVolume = PlayerPrefs.GetFloat("sound1");
		AudioListener.volume = masterVolume;
	}

	/// <summary>
	/// For each station except the player's start, makes two passes, and each pass may add one AI
	/// train bound for a reachable nearby station. Once all stations are processed, it raises
	/// isInitialised and asks the track manager to refresh all trains.
	/// </summary>
	private IEnumerator SpawnEnemy()
	{
		total_val = 0f;
		stationIDs.Clear();
		platformIds.Clear();
		stationIDs = trackSetData.stationIDs;
		total_stations = stationIDs.Count;
		for (int x = 0; x < stationIDs.Count; x++)
		{
			platformIds.Add(trackSet.getPlatformIDs(stationIDs[x]));
		}
		for (int s = 0; s < stationIDs.Count; s++)
		{
			for (int y = 0; y < 2; y++)
			{
				if (stationIDs[s] != gameData.stations[0])
				{
					int targetStationAI = -1;
					TrackItem tempstation = null;
					List<int> fwd_rev_list = new List<int>();
					int rand_fwd_bwd = 1;
					// Collects candidate indices up to two places away on either side, nearer ones
					// first. For s = 3 of 6 stations the list is 4, 2, 5, 1.
					for (int i = 1; i < stationIDs.Count; i++)
					{
						if (s + i < stationIDs.Count && s + i <= s + 2)
						{
							fwd_rev_list.Add(s + i * rand_fwd_bwd);
						}
						if (s - i >= 0 && s - i >= s - 2)
						{
							fwd_rev_list.Add(s - i * rand_fwd_bwd);
						}
					}
					// Keeps the first candidate that trackSet.getStation resolves from this
					// station. If none resolves, this pass adds no train.
					for (int f = 0; f < fwd_rev_list.Count; f++)
					{
						targetStationAI = stationIDs[fwd_rev_list[f]];
						tempstation = trackSet.getStation(stationIDs[s], targetStationAI);
						current = stationIDs[s];
						if (tempstation != null)
						{
							break;
						}
					}
					if (tempstation == null)
					{
						continue;
					}
					// Random.Range with int arguments excludes the upper bound, so an AI train
					// gets 3 or 4 cars.
					int trainId = UnityEngine.Random.Range(0, trainSpawner.indian_train_engines.Length);
					int in_no_of_compartments = UnityEngine.Random.Range(3, 5);
					int[] compartmentIds = new int[in_no_of_compartments];
					compartmentIds[0] = UnityEngine.Random.Range(0, trainSpawner.indian_train_compart.Length);
					// Every car copies the first random car type, so each AI train is uniform.
					for (int i = 0; i < compartmentIds.Length; i++)
					{
						compartmentIds[i] = compartmentIds[0];
					}
					GameObject train = new GameObject();
					GameObject myTrainBody = trainManager.indianTrainGeneratingOnepoint(trainId, compartmentIds, in_no_of_compartments, tempstation, train);
					yield return null;
					// Passenger trains take names from trainName and track them in usedIDs[1].
					// Goods trains use freightTrainName and usedIDs[0], so indices are unique
					// within each kind.
					if (train.transform.GetChild(2).GetComponent<TrainLength>().coachType != TrainLength.CoachType.goods)
					{
						getUniqueID(1, myTrainBody.GetComponent<TrainController>().trainName.Length);
						myTrainBody.GetComponent<TrainController>().expressName = string.Empty + myTrainBody.GetComponent<TrainController>().trainName[uniqueID];
					}
					else
					{
						getUniqueID(0, myTrainBody.GetComponent<TrainController>().freightTrainName.Length);
						myTrainBody.GetComponent<TrainController>().expressName = string.Empty + myTrainBody.GetComponent<TrainController>().freightTrainName[uniqueID];
					}
					myTrainBody.name = string.Empty + myTrainBody.GetComponent<TrainController>().expressName;
					train.name = "trainAI " + train.transform.GetChild(2).GetComponent<TrainLength>().coachType + " " + uniqueID;
					// AITrainManager records the parameters the train was built from.
					myTrainBody.AddComponent<AITrainManager>();
					myTrainBody.GetComponent<AITrainManager>().train_id = trainId;
					myTrainBody.GetComponent<AITrainManager>().no_of_compartments = in_no_of_compartments;
					myTrainBody.GetComponent<AITrainManager>().compartment_id = compartmentIds;
					myTrainBody.transform.parent = train.transform;
					train.transform.parent = GameScene.transform;
					myTrainBody.GetComponent<TrainController>().target_station = targetStationAI;
					AITrains.Add(myTrainBody);
				}
			}
		}
		// Runs only after every pass has finished, so isInitialised means all AI trains exist.
		yield return null;
		isInitialised = true;
		GameController.trackManager.refreshAllTrains(null);
		yield return null;
	}

	/// <summary>
	/// Builds the player train at the station item that trackSet returns for the first two entries
	/// of gameData.stations, using gameData's engine, car type and car count. It then starts path
	/// finding toward the next stop and waits for a selected path.
	/// </summary>
	private IEnumerator SpawnPlayer()
	{
		TrackItem tempstation = trackSet.getStation(gameData.stations[0], gameData.stations[1]);
		if (tempstation != null)
		{
			currentStation = tempstation;
			Debug.Log("current" + currentStation);
		}
		else
		{
			Debug.Log(base.name + " no route to station");
		}
		int trainId = gameData.engine_id;
		int no_of_compartments = gameData.number_of_cars;
		compartment_count = no_of_compartments;
		int[] compartmentIds = new int[no_of_compartments];
		for (int j = 0; j < compartmentIds.Length; j++)
		{
			compartmentIds[j] = gameData.compartment_id;
		}
		// The length budget is computed only when the start item is trackSet.stations[0] or [3].
		// The passenger and goods branches use the same formula.
		if (tempstation.GetComponent<StationController>().station_id == trackSet.stations[0] || tempstation.GetComponent<StationController>().station_id == trackSet.stations[3])
		{
			if (trainSpawner.indian_train_compart[compartmentIds[0]].GetComponent<TrainLength>().coachType == TrainLength.CoachType.passenger)
			{
				engine_val = trainSpawner.indian_train_engines[trainId].GetComponent<TrainLength>().length;
				dist_value = (compartment_count + 1) * trainSpawner.indian_train_compart[compartmentIds[0]].GetComponent<TrainLength>().length;
				// Example: an engine of length 20 with 4 cars of length 10 gives dist_value 50 and
				// total_val 80 - 70 = 10.
				total_val = 80f - (engine_val + dist_value);
			}
			else if (trainSpawner.indian_train_compart[compartmentIds[0]].GetComponent<TrainLength>().coachType == TrainLength.CoachType.goods)
			{
				engine_val = trainSpawner.indian_train_engines[trainId].GetComponent<TrainLength>().length;
				dist_value = (compartment_count + 1) * trainSpawner.indian_train_compart[compartmentIds[0]].GetComponent<TrainLength>().length;
				total_val = 80f - (engine_val + dist_value);
			}
		}
		total_target_stations = gameData.stations.Length;
		next_station_index = 1;
		GameObject train = new GameObject();
		player = trainManager.indianTrainGeneratingOnepoint(trainId, compartmentIds, no_of_compartments, tempstation, train);
		train.name = "trainPlayer";
		player.name = "player";
		player.AddComponent<PlayerTrainManager>();
		playerTrainManager = player.GetComponent<PlayerTrainManager>();
		player.GetComponent<PlayerTrainManager>().train_id = trainId;
		player.GetComponent<PlayerTrainManager>().no_of_compartments = no_of_compartments;
		player.GetComponent<PlayerTrainManager>().compartment_id = compartmentIds;
		// Covers the engine plus (cars + 1) car lengths, as computed above; both parts stay 0
		// unless the branch above ran.
		player.GetComponent<PlayerTrainManager>().train_length = engine_val + dist_value;
		if (trainSpawner.indian_train_compart[player.GetComponent<PlayerTrainManager>().compartment_id[0]].GetComponent<TrainLength>().coachType == TrainLength.CoachType.passenger)
		{
			rev_value = 1;
		}
		else
		{
			rev_value = 2;
		}
		player.transform.parent = train.transform;
		train.transform.parent = GameScene.transform;
		yield return null;
		yield return null;
		// The path search runs as its own coroutine. The loop below polls once a frame until it
		// fills selected_path.
		StartCoroutine(player.GetComponent<TrainController>().pathFinder.findAllPaths());
		player.GetComponent<TrainController>().target_station = gameData.stations[next_station_index];
		yield return null;
		// The player body must not keep an AITrainManager, so it is removed a frame after the
		// train is built.
		UnityEngine.Object.Destroy(player.GetComponent<AITrainManager>());
		yield return null;
		while (player.GetComponent<TrainController>().pathFinder.selected_path == null)
		{
			yield return null;
		}
		messagingSystem.PathFound(true);
		// The player's target is the last item on the chosen path.
		target_station = player.GetComponent<TrainController>().pathFinder.selected_path.path[player.GetComponent<TrainController>().pathFinder.selected_path.path.Count - 1];
		yield return null;
	}

	/// <summary>
	/// Creates and empties the name registries and clears isInitialised before anything is spawned.
	/// After a one-second wait it hides the preview camera, turns crowds off when advanced0 is 0,
	/// and starts both spawn coroutines.
	/// </summary>
	private IEnumerator Start()
	{
		usedIDs[0] = new List<int>();
		usedIDs[1] = new List<int>();
		usedIDs[0].Clear();
		usedIDs[1].Clear();
		isInitialised = false;
		_random = true;
		SoundInit();
		yield return new WaitForSeconds(1f);
		uniqueID = 0;
		RenderTrainCam.GetComponent<Camera>().enabled = false;
		if (PlayerPrefs.GetInt("advanced0") == 0)
		{
			if (GameObject.Find("PeopleManager") != null)
			{
				GameObject.Find("PeopleManager").SetActive(false);
			}
			if (GameObject.Find("PeopleSample") != null)
			{
				GameObject.Find("PeopleSample").SetActive(false);
			}
		}
		else if (GameObject.Find("PeopleManager") != null)
		{
			peopleManager = GameObject.Find("PeopleManager").GetComponent<PeopleManager>();
		}
		pathfinder = base.gameObject.AddComponent<TrainPathFinder>();
		messagingSystem.init();
		StartCoroutine(SpawnPlayer());
		StartCoroutine(SpawnEnemy());
		inputController.Init();
		RenderCamInit();
		// Five seconds after spawning starts, a CheckFrameRate object is made. This happens only
		// on the first run, because the checkFrame key is saved right after.
		yield return new WaitForSeconds(5f);
		if (!PlayerPrefs.HasKey("checkFrame"))
		{
			GameObject checkFrameRateObject = new GameObject("Checkframerate");
			inputController.checkframerate = checkFrameRateObject.AddComponent<CheckFrameRate>();
			PlayerPrefs.SetInt("checkFrame", 1);
		}
		yield return null;
	}

	/// <summary>
	/// Exposes the current target through the public field and drives the input controller each
	/// frame once it is set.
	/// </summary>
	private void Update()
	{
		if (target_station != null)
		{
			next_station_public = target_station;
		}
		if (inputController != null)
		{
			inputController.MyUpdate();
		}
	}
}
