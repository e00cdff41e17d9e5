using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// The run (scene "TrackSet0") driven through the host's commands. Long stretches of game time run
/// with a raised Time.timeScale (fewer, longer frames) to keep the tests fast.
public class RunTests : HostTest
{
	readonly List<string> said = new List<string>();
	static PlayerTrainManager Player => Game.playerTrainManager;
	static TrainController Train => Game.playerTrainManager.trainController;
	static TrackItem Item(string name) => EngineHost.Hierarchy().First(g => g.name == name).GetComponent<TrackItem>();

	/// Runs game time (at most seconds, until `until`), noting each message the board shows.
	void Run(float seconds, Func<bool> until = null, float scale = 8f)
	{
		Time.timeScale = scale;
		try
		{
			for (float end = Time.time + seconds; Time.time < end && !(until?.Invoke() ?? false);)
			{
				EngineHost.RunFrame();
				string m = MessageSystem.messageText != null ? MessageSystem.messageText.text : null;
				if (!string.IsNullOrEmpty(m) && (said.Count == 0 || said.Last() != m)) said.Add(m);
			}
		}
		finally { Time.timeScale = 1f; }
	}

	/// Quick mode with the saved defaults (or the given stations), Begin, then boarding until the route is found.
	void Begin(int from = 0, int to = 3)
	{
		PlayerPrefs.SetInt("gamedata_from", from);
		PlayerPrefs.SetInt("gamedata_to", to);
		Do("click QuickMode", "click Select", "click Select", "click Select");
		Assert.Equal("TrackSet0", Application.loadedLevelName);
		Run(20, () => said.Contains("PASSENGERS HAVE BOARDED; YOU MAY PROCEED") && Player.doorState == DoorState.close);
		Assert.NotNull(Train.pathFinder.selected_path);
	}

	/// A pause from the pause menu, longer than the run's checks, which go on after it.
	void Pause(float seconds)
	{
		Do("key Escape");
		Assert.True(PauseMenuManager.isGamePause);
		Run(seconds);
		Do("key Escape");
	}

	/// The screen point at which `show` says a press hits the collider named name.
	string Point(string name) => Do("show").Split('\n').First(l => l.Contains("/" + name + " at ")).Split(" at ")[1];

	/// Drags the accelerator lever from the point `show` gives by dy (clamped to 0..100 %).
	void Lever(int dy)
	{
		string[] p = Point("AccCollider").Split(' ');
		Do($"press {p[0]} {p[1]}", $"move {p[0]} {int.Parse(p[1]) + dy}", "release");
	}

	/// The README's play on the saved defaults (seed 1): full throttle for 69.5 s, then the brake to a stop at
	/// STATION 2. The AI train ahead holds the crossover into STATION 3 that the next route takes: 15 s later the
	/// waiting view is open while the passengers board.
	void ArriveAtStation2WhileAnAITrainHoldsTheRoute()
	{
		Do("click QuickMode", "click Select", "click Select", "click Select", "wait 15");
		Lever(2000);
		Do("wait 69.5");
		Lever(-2000);
		Do("wait 15");
	}

	static int Hud(int alert) => int.Parse(Game.messagingSystem.alertText[alert].text.TrimEnd('%'));
	static float ToStation => Mathf.Abs(Game.target_station.track_position - Train.current_position);
	/// Braking (throttle 0 in simple mode takes 7 km/h a second) needs about this far at the present speed.
	static float BrakingDistance => (PlayerTrainManager.speed * 0.205f) * (PlayerTrainManager.speed * 0.205f) / (2f * 7f * 0.205f) + 4f;

	/// Full throttle until the train can just brake to stop `short` units before the target station, then brake to a stop.
	void DriveAndStop(float shortOf = 0f)
	{
		Lever(2000);
		Run(200, () => ToStation - shortOf < BrakingDistance + 30f);
		Run(30, () => ToStation - shortOf < BrakingDistance, 2f);
		Lever(-2000);
		Run(40, () => PlayerTrainManager.speed == 0f, 2f);
	}

	/// Each track's items are in order of position, each item's neighbours are the items beside it.
	static void AssertOrderAndAdjacency()
	{
		foreach (TrackData d in GameController.trackManager.tracks)
			for (int i = 0; i < d.track_items.Count; i++)
			{
				TrackItem item = d.track_items[i];
				Assert.True(item.connected_track == d.track);
				Assert.True(item.adjacent_track_items[(int)Direction.backward] == (i > 0 ? d.track_items[i - 1] : null), item.name);
				Assert.True(item.adjacent_track_items[(int)Direction.forward] == (i + 1 < d.track_items.Count ? d.track_items[i + 1] : null), item.name);
				if (i > 0) Assert.True(d.track_items[i - 1].track_position <= item.track_position, item.name);
			}
	}

	static bool Holds(TrackItem item, TrackItem train) => Enumerable.Range(0, item.getSubscribedNumber()).Any(i => item.getSubscribedItem(i) == train);

	[Fact]
	public void BoardingThenRouteAndHud()
	{
		Do("click QuickMode", "click Select", "click Select", "click Select");
		Run(8, () => said.Contains("WAIT FOR PASSENGERS TO BOARD THE TRAIN"));
		Assert.Equal(DoorState.open, Player.doorState);
		Assert.Null(Train.pathFinder.selected_path);
		Run(20, () => said.Contains("PASSENGERS HAVE BOARDED; YOU MAY PROCEED"));
		Assert.Equal(DoorState.close, Player.doorState);
		Assert.NotNull(Train.pathFinder.selected_path);
		Assert.Equal(new[] { "WAIT FOR PASSENGERS TO BOARD THE TRAIN", "PASSENGERS HAVE BOARDED; YOU MAY PROCEED" }, said);
		Assert.Equal("0", TextOf("trainspeed/text"));
		Assert.Equal("30", TextOf("speedlimit/text"));
		Assert.InRange(int.Parse(TextOf("next_station/text")), 950, 1050);
		// The first leg's switched crossover is in range from the start: its readout shows.
		Assert.InRange(int.Parse(TextOf("upcoming_trackchange/text")), 100, 250);
		Assert.Equal("0%", TextOf("acceleration/text"));
	}

	[Fact]
	public void RouteGoesToAFreePlatformOfTheNextStationAndHoldsItsItems()
	{
		Begin();
		TrackItem me = Train.GetComponent<TrackItem>();
		List<TrackItem> path = Train.pathFinder.selected_path.path;
		StationController target = path.Last().GetComponent<StationController>();
		Assert.Equal((2, Direction.forward), (target.station_id, target.direction));
		Assert.True(Game.target_station == path.Last());
		Assert.DoesNotContain(path.Last().adjacent_track_items, a => a != null && a.getTrainController() != null);
		foreach (TrackItem item in path.Where(i => i.trackItemType != TrackItemType.speedlimit))
			Assert.True(Holds(item, me), item.name);
		Assert.All(path.Where(i => i.trackItemType == TrackItemType.Signal), s => Assert.Equal(SignalState.Green, s.GetComponent<SignalController>().state));
		Assert.All(path.Where(i => i.trackItemType == TrackItemType.trackchange), c => Assert.True(c.transform.parent.GetComponent<ConnectingTrack>().switchTracks));
		AssertOrderAndAdjacency();
	}

	[Fact]
	public void GetStationFacesTheWayToGoAndSkipsOccupiedPlatforms()
	{
		Begin();
		TrackSet set = Game.trackSet;
		TrackItem own = set.getStation(1, 2, Game.currentStation.GetComponent<StationController>().platform_id);
		Assert.True(own == Game.currentStation);
		foreach ((int from, int to, Direction way) in new[] { (1, 2, Direction.forward), (2, 3, Direction.forward), (2, 1, Direction.backward), (4, 3, Direction.backward) })
		{
			TrackItem s = set.getStation(from, to);
			if (s == null) continue;   // every platform taken (AI trains may be standing there)
			StationController sc = s.GetComponent<StationController>();
			Assert.Equal((from, way), (sc.station_id, sc.direction));
			Assert.DoesNotContain(s.adjacent_track_items, a => a != null && a.getTrainController() != null);
		}
		Assert.False(set.getStation(1, 2) == Game.currentStation);
		Assert.Null(set.getStation(1, 0, 1));
	}

	[Fact]
	public void LeverDrivesTheTrainAcrossTheSwitchedCrossover()
	{
		Begin();
		Pause(5);
		TrackItem me = Train.GetComponent<TrackItem>();
		List<TrackItem> path = Train.pathFinder.selected_path.path.ToList();
		TrackItem starter = path.First(i => i.trackItemType == TrackItemType.Signal), cp = path.First(i => i.trackItemType == TrackItemType.trackchange);
		ConnectingTrack crossover = cp.transform.parent.GetComponent<ConnectingTrack>();
		CurvySpline from = Train.current_track, to = path.Last().connected_track;
		int distance = Hud(4);
		Lever(2000);
		Assert.Equal(100, Hud(6));
		Run(4);
		Assert.InRange(Hud(3), 20, 40);
		Assert.True(Hud(4) < distance);
		// The distance to the station only falls, onto the crossover and off it.
		bool rose = false;
		Func<bool> off = () => { rose |= Hud(4) > distance; distance = Hud(4); return !Train.is_connecting_spline; };
		Run(20, () => !off());
		Assert.True(Train.current_track == crossover.spline && crossover.switchTracks);
		Assert.Contains("OVERSPEEDING", said);
		Assert.Contains("GOOD GOING", said);
		// The starter, once passed, is released and turns red behind the train.
		Assert.Equal((0, SignalState.Red), (starter.getSubscribedNumber(), starter.GetComponent<SignalController>().state));
		Assert.DoesNotContain(starter, Train.pathFinder.selected_path.path);
		Assert.DoesNotContain(GameController.trackManager.tracks.First(t => t.track == from).track_items, i => i == me);
		Run(20, off);
		Assert.False(rose);
		Assert.True(Train.current_track == to);
		Assert.InRange(Train.current_position, cp.transform.parent.GetChild(cp.transform.parent.childCount - 1).GetComponent<TrackItem>().track_position, cp.transform.parent.GetChild(cp.transform.parent.childCount - 1).GetComponent<TrackItem>().track_position + 40f);
		AssertOrderAndAdjacency();
		// The switch stays held until the last coach has left the crossover.
		CompartmentController last = EngineHost.Hierarchy().Select(g => g.GetComponent<CompartmentController>()).Last(c => c != null && c.trainController == Train);
		Assert.True(last.current_track != to ? Holds(cp, me) : true);
		Run(20, () => last.current_track == to && !last.is_connecting_spline);
		Run(0.5f);
		Assert.False(Holds(cp, me));
		Assert.DoesNotContain(cp, Train.pathFinder.selected_path.path);
		Assert.True(Holds(path.Last(), me));
		AssertOrderAndAdjacency();
		// The coaches are set back to their spacing every few seconds: the train keeps its length.
		Run(3, null, 1f);
		Assert.InRange(Train.GetComponent<SplineWalkerDistance>().Distance - last.GetComponent<SplineWalkerDistance>().Distance - Player.Realigning_pos.Sum(), -0.02f, 0.02f);
	}

	[Fact]
	public void TrainStandingOnItsStationItemLeavesIt()
	{
		// Engine2 with 6 cars from the terminus STATION 4 stands exactly on its platform's item.
		Do("click QuickMode", "click Engine2", "click Select", "click CarsUp", "click CarsUp", "click Select");
		Do("click FromUp", "click FromUp", "click FromUp", "click ToDown", "click ToDown", "click ToDown", "click FromUp", "click Select");
		Run(20, () => said.Contains("PASSENGERS HAVE BOARDED; YOU MAY PROCEED") && Player.doorState == DoorState.close);
		Assert.Equal(Game.currentStation.track_position, Train.current_position);
		DriveAndStop();
		Run(10, () => said.Any(m => m.StartsWith("REACHED")));
		Assert.Contains("REACHED:\t" + Game.tierData.cities[0][2], said);
	}

	[Fact]
	public void SpeedFollowsThrottleAndBrake()
	{
		Begin();
		Lever(2000);
		Run(1, null, 1f);
		// EnginePowerCalculation: at full throttle `acceleration` km/h a second, less as the speed nears topSpeed; less 2 % drag a second.
		EnginePowerCalculation e = Train.transform.GetChild(0).GetComponent<EnginePowerCalculation>();
		float v1 = PlayerTrainManager.speed;
		Run(4, null, 1f);
		float v5 = PlayerTrainManager.speed;
		Assert.InRange(v5 - v1, 4f * (e.acceleration * (1f - v5 / e.topSpeed) - 0.02f * v5) - 0.1f, 4f * (e.acceleration * (1f - v1 / e.topSpeed) - 0.02f * v1) + 0.1f);
		float v6 = v5;
		// Throttle 0 in simple mode brakes 7 km/h a second.
		Lever(-2000);
		Run(1, null, 1f);
		Assert.InRange(v6 - PlayerTrainManager.speed, 7f, 8.5f);
		Assert.Equal(0, Hud(6));
	}

	[Fact]
	public void AdvancedModeBrakeLeverStopsTheTrain()
	{
		PlayerPrefs.SetInt("advanced1", 1);
		Begin();
		Lever(2000);
		Run(6, null, 2f);
		Lever(-2000);
		float coasting = PlayerTrainManager.speed;
		Run(1, null, 1f);
		// No brake applied: only the drag slows the train.
		Assert.InRange(coasting - PlayerTrainManager.speed, 0f, 1f);
		string line = Do("show").Split('\n').First(l => l.Contains("BrakeCollider at "));
		string[] p = line.Substring(line.IndexOf(" at ") + 4).Split(' ');
		Do($"press {p[0]} {p[1]}", $"move {p[0]} {int.Parse(p[1]) + 2000}", "release");
		Run(10, () => PlayerTrainManager.speed == 0f, 1f);
		Assert.Equal(0f, PlayerTrainManager.speed);
	}

	[Fact]
	public void StopsWithinTheWindowReachesEachStationAndCompletesAtTheLast()
	{
		Begin(1, 3);
		Assert.Equal(3, Game.target_station.GetComponent<StationController>().station_id);
		// Stopped 60 short: outside the arrival window (30 either side), nothing happens.
		DriveAndStop(60f);
		Run(2);
		Assert.InRange(ToStation, 31f, 90f);
		Assert.Equal(DoorState.close, Player.doorState);
		Assert.DoesNotContain(said, m => m.StartsWith("REACHED"));
		// A frame in reverse gear and back leaves the window as it was: 20 short is within it.
		Do("click Reverse", "click Forward");
		DriveAndStop(20f);
		Assert.InRange(ToStation, 15f, 30f);
		Run(10, () => said.Any(m => m.StartsWith("REACHED")));
		Assert.Equal(DoorState.open, Player.doorState);
		Assert.Contains("REACHED:\t" + Game.tierData.cities[0][2], said);
		said.Clear();
		Run(20, () => said.Contains("PASSENGERS HAVE BOARDED; YOU MAY PROCEED"));
		Assert.Equal((4, Direction.forward), (Game.target_station.GetComponent<StationController>().station_id, Game.target_station.GetComponent<StationController>().direction));
		Assert.True(Train.pathFinder.selected_path.path.Last() == Game.target_station);
		DriveAndStop();
		Run(3);
		Assert.Contains("SIMULATION SUCCESSFULLY COMPLETED", said);
		Run(6, () => Do("show").Contains("DebriefingMenu/OK"));
		Do("click OK");
		Run(2, () => Application.loadedLevelName == "Menu");
		Assert.True(Find<MainMenu>() != null);
	}

	/// With views 1 to 7 turned off in the options, the camera button stays on view 0 (it had looked for another for ever).
	[Fact]
	public void CameraButtonStaysOnTheOnlyEnabledView()
	{
		Do("click Options", "click camera1", "click camera2", "click camera3", "click camera4", "click camera5", "click camera6", "click camera7", "click Back");
		Begin();
		Assert.True(System.Threading.Tasks.Task.Run(() => Do("click Camera")).Wait(20000));
		Assert.Equal(0, Game.inputController.cameracontrols.CamCount);
	}

	[Fact]
	public void HudButtonsWork()
	{
		Begin();
		InputController input = Game.inputController;
		List<int> views = new List<int> { input.cameracontrols.CamCount };
		for (int i = 0; i < 10 && (views.Count == 1 || views.Last() != views[0]); i++) { Do("click Camera"); views.Add(input.cameracontrols.CamCount); }
		Assert.True(views.Distinct().Count() > 2 && views.Last() == views[0], string.Join(",", views));
		Do("click Horn");
		Assert.Contains(Player.soundManager.hornManger.hornSounds, h => h.isPlaying);
		bool cabin = input.cablightcheck, head = input.headlightcheck;
		Do("click CabinLight", "click HeadLight");
		Assert.Equal((!cabin, !head, !cabin, !head), (input.cablightcheck, input.headlightcheck, CameraControls.cabinLight.activeSelf, CameraControls.headLight.activeSelf));
		Do("click Reverse");
		Assert.True(Train.isReverse);
		Assert.Contains("FwdRev/Forward", Do("show"));
		Do("click Forward");
		Assert.False(Train.isReverse);
		Lever(2000);
		Run(3, () => PlayerTrainManager.speed > 12f);
		Do("click EmergencyBrake");
		Run(2, () => said.Contains("EMERGENCY BRAKE APPLIED"));
		Assert.Equal((0f, "EMERGENCY BRAKE APPLIED"), (input.accbrakecontrols.accCounter, said.Last()));
		Do("click Pause");
		Assert.True(PauseMenuManager.isGamePause);
		Do("click Resume");
		Assert.False(PauseMenuManager.isGamePause);
		Do("key Escape");
		Assert.True(PauseMenuManager.isGamePause && Do("show").Contains("PauseMenu/Resume"));
		Do("key Escape");
		Assert.False(PauseMenuManager.isGamePause);
		Do("click Pause", "click Exit");
		Run(1, () => Application.loadedLevelName == "Menu");
		Assert.True(Find<MainMenu>() != null);
	}

	[Fact]
	public void WithHintsOffASkippedMessageDoesNotHoldTheBoard()
	{
		Do("click Options", "click advanced2", "click Back", "click QuickMode", "click Select", "click Select", "click Select");
		Run(20);
		Lever(2000);
		Run(3, () => PlayerTrainManager.speed > 12f);
		// The boarding messages were skipped; the brake's is too, but it is dequeued and sounds.
		Do("click EmergencyBrake");
		Assert.True(UISoundManager.AS[1].isPlaying);
		Assert.Empty(said);
	}

	[Fact]
	public void PassingTheTargetStationEndsTheRunAtTheNextTrackChanger()
	{
		Begin();
		Lever(2000);
		Run(120, () => Player.gameState != GameState.playing);
		Run(4);
		Assert.Contains("STATION MISSED", said);
		Assert.Equal("SKIPPED TARGET STATION; END OF SIMULATION", said.Last());
	}

	[Fact]
	public void WaitingViewShowsWhoHoldsTheRouteAndTheStarterTurnsGreenOnceItIsFree()
	{
		ArriveAtStation2WhileAnAITrainHoldsTheRoute();
		TrackItem me = Train.GetComponent<TrackItem>(), starter = Train.pathFinder.selected_path.path.First(i => i.trackItemType == TrackItemType.Signal);
		TrainController ai = Train.pathFinder.selected_path.path.First(i => i.getSubscribedNumber() > 0 && i.getSubscribedItem(0) != me).getSubscribedItem(0).getTrainController();
		Assert.NotNull(ai.GetComponent<AITrainManager>());
		Assert.Equal(("waiting for " + ai.name, "Aerial view - " + ai.name, SignalState.Red), (TextOf("NoPathMessage"), TextOf("RenderCamText"), starter.GetComponent<SignalController>().state));
		string toggle = Point("RenderCamSwitch"), minimize = Point("minimize");
		Do("press " + toggle, "release");
		Assert.Equal("Onboard view - " + ai.name, TextOf("RenderCamText"));
		// It follows the train as it runs.
		float at = ai.current_position;
		Do("wait 2", "press " + toggle, "release");
		Assert.Equal("Aerial view - " + ai.name, TextOf("RenderCamText"));
		Assert.True(ai.current_position > at + 5f);
		Do("press " + minimize, "release");
		Assert.False(Game.RenderTrainCam.GetComponent<Camera>().enabled);
		Do("click RenderCam");
		Assert.True(Game.RenderTrainCam.GetComponent<Camera>().enabled);
		// Boarded, the train nudged up toward the red starter and stopped: the board says to wait.
		Run(10, () => Player.doorState == DoorState.close, 1f);
		Do("press " + minimize, "release");
		Lever(150);
		Do("wait 3");
		Lever(-2000);
		Run(5, () => said.Contains("WAIT FOR GREEN LIGHT"), 1f);
		Assert.Equal((0f, SignalState.Red), (PlayerTrainManager.speed, starter.GetComponent<SignalController>().state));
		// That train goes on: the route is free, the starter green, the view closed and the route's panels back.
		Run(20, () => !Game.RenderTrainCam.activeInHierarchy, 1f);
		Assert.Equal((SignalState.Green, " "), (starter.GetComponent<SignalController>().state, TextOf("NoPathMessage")));
		Assert.True(Game.messagingSystem.text_parent[(int)AlertType.next_station].activeInHierarchy);
		Lever(2000);
		Run(15, () => said.Contains("GOOD GOING") || said.Contains("BROKE SIGNAL"), 1f);
		Assert.Equal("GOOD GOING", said.Last());
	}

	[Fact]
	public void RunningARedSignalEndsTheRunAtTheNextTrackChanger()
	{
		// Full throttle from STATION 2 as soon as the passengers have boarded, while the AI train ahead holds the route.
		ArriveAtStation2WhileAnAITrainHoldsTheRoute();
		Do("wait 6", "press " + Point("minimize"), "release");
		Lever(2000);
		Do("wait 8");
		Assert.Equal("BROKE SIGNAL", TextOf("message_Text"));
		// The end of the run's message keeps the board for its own time, then the debriefing.
		Do("wait 22");
		Assert.Equal("YOU HAVE WANDERED OFF YOUR ROUTE; END OF SIMULATION.", TextOf("message_Text"));
		Do("wait 5");
		Assert.Contains("DebriefingMenu/OK", Do("show"));
	}

	[Fact]
	public void BackingSlowlyIntoTheBufferCrashes()
	{
		Begin();
		Pause(2);
		Do("click Reverse");
		AccBrakeControls lever = Game.inputController.accbrakecontrols;
		Lever((int)(15f * Screen.width / lever.accLeverFactor));
		Run(120, () => said.Contains("CRASHED INTO BUFFER"));
		Assert.Contains("CRASHED INTO BUFFER", said);
		Assert.Equal((0f, 0f), (PlayerTrainManager.speed, lever.accCounter));
	}

	[Fact]
	public void InstantModeReachesADrivableRun()
	{
		Do("click InstantMode");
		Assert.Equal("TrackSet0", Application.loadedLevelName);
		GameData d = Game.gameData;
		Assert.NotEqual(d.starting_station, d.ending_station);
		Assert.InRange(d.number_of_cars, 4, MenuITS.tierData.max_cars);
		Assert.Equal((d.starting_station + 1, d.ending_station + 1), (d.stations.First(), d.stations.Last()));
		Run(20, () => said.Any(m => m.EndsWith("YOU MAY PROCEED")) && Player.doorState == DoorState.close);
		Assert.NotNull(Train.pathFinder.selected_path);
		Lever(2000);
		Run(3);
		Assert.True(PlayerTrainManager.speed > 10f);
	}

	/// A train on a tiny hand-built track: engine walker with one coach 20 behind.
	static TrainController SmallTrain(string name, CurvySpline spline, float at)
	{
		GameObject e = new GameObject(name), c = new GameObject(name + "_coach");
		e.AddComponent<SplineWalkerDistance>().Spline = spline;
		e.GetComponent<SplineWalkerDistance>().InitialDistance = at;
		e.AddComponent<TrackItem>().trackItemType = TrackItemType.Train;
		TrainController t = e.AddComponent<TrainController>();
		e.AddComponent<TrainPathFinder>();
		c.AddComponent<SplineWalkerDistance>().Spline = spline;
		c.GetComponent<SplineWalkerDistance>().InitialDistance = at - 20f;
		c.AddComponent<TrackItem>().trackItemType = TrackItemType.Compartment;
		c.AddComponent<CompartmentController>().direction = t.direction = Direction.forward;
		t.connected_items[1] = c.GetComponent<TrackItem>();
		return t;
	}

	[Fact]
	public void NoPathToAnOccupiedPlatform()
	{
		TrainController me = null, other = null;
		EngineHost.Reset();
		EngineHost.RegisterScene("Tiny", () =>
		{
			new GameObject("TrackManager").AddComponent<TrackManager>();
			new GameObject("GameController").AddComponent<GameController>();
			GameObject set = new GameObject("TrackSet");
			set.AddComponent<TrackSet>().stations = new[] { 1, 2, 3, 4 };
			set.AddComponent<TrackSetData>().stationIDs = new List<int> { 1, 2 };
			GameObject track = new GameObject("track");
			track.transform.parent = set.transform;
			CurvySpline spline = track.AddComponent<CurvySpline>();
			foreach ((string cp, float z) in new[] { ("CP000", 0f), ("CP001", 1000f) }) { GameObject g = new GameObject(cp); g.transform.parent = track.transform; g.transform.position = new Vector3(0f, 0f, z); }
			foreach ((int id, float d) in new[] { (1, 100f), (2, 600f) })
			{
				GameObject g = new GameObject("st" + id);
				g.transform.parent = set.transform;
				g.AddComponent<SplineAlign>().Spline = spline;
				g.GetComponent<SplineAlign>().Distance = d;
				g.AddComponent<TrackItem>().trackItemType = TrackItemType.station;
				StationController sc = g.AddComponent<StationController>();
				(sc.station_id, sc.platform_id, sc.direction) = (id, 1, Direction.forward);
			}
			me = SmallTrain("me", spline, 102f);
			other = SmallTrain("other", spline, 602f);
		});
		EngineHost.LoadLevelNow("Tiny");
		EngineHost.RunFrame();
		EngineHost.RunFrame();
		TrackItem st2 = Item("st2");
		Assert.True(st2.adjacent_track_items[(int)Direction.forward] == other.GetComponent<TrackItem>());
		Assert.Null(GameObject.Find("TrackSet").GetComponent<TrackSet>().getStation(2, 3));
		me.target_station = 2;
		me.pathFinder.StartCoroutine(me.pathFinder.findAllPaths());
		for (int i = 0; i < 60; i++) EngineHost.RunFrame();
		Assert.Null(me.pathFinder.selected_path);
		Assert.Equal(0, st2.getSubscribedNumber());
	}
}
