/*
 * Scene "TrackSet0": the run's track and the objects the run's scripts look up (blank placeholder
 * art), and the trains the TrainManager template's TrainSpawner builds runs from.
 *
 * The track: six straight main tracks side by side, 3400 units long, distance 0 at x = 0 and
 * forward toward +x; stations 1 to 4 at 200, 1200, 2200 and 3200, one platform on each track
 * (platform 4 of station 3 at 2270).
 * Platforms 1 to 4 (the up tracks) are for trains running forward, 5 and 6 (the down tracks) for
 * trains running backward; each terminus platform also has an item facing the way back. Game puts
 * a train at the first free platform in hierarchy order: a run starts on platform 2 (or 5), and AI
 * trains start on platforms 2 and 1 at stations 1 to 3 and on 5 and 6 at station 4, each reserving
 * its route (a platform of the next station, the signals and crossovers on the way) as it goes;
 * the player reserves its first leg before they do.
 * Crossovers after each station: up, 2 to 3 (leaving at 150 past the platform, joining at 210)
 * and 3 to 4 (80 to 140; after station 2 it leaves 70 before station 3, joining 80 before platform
 * 4); down, 5 to 6 (150 to 210). From platform 2 the player's first leg goes over to 3 where 2 at
 * the next station has an AI train. That AI train runs on 3 ahead of it to station 3, so every next
 * leg of the player's from platform 3 of station 2 (straight on, or over to 4 just before station 3)
 * is held, and its starter red, until that train is almost at a stand at station 3: with the saved
 * defaults and seed 1 the waiting view opens at station 2, and the starter stays red some 12 s
 * after boarding. Down, AI trains start only at station 4, which a run down never passes again.
 * A train turned round at a terminus goes back over a return crossover: from each up platform of
 * station 4 to a down track, from the down platforms of station 1 to the tracks of platforms 1 and 4.
 * On each track and leg: starter signal 20 past the platform, home signal 150 before the next;
 * speed limits 30 km/h from the platform to 250 past it, 80 on the line, 40 from 250 before the
 * next platform; buffers 20 from each end. No crossover joins a track within 80 units behind a platform.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static class RunScene
{
	const float trackLength = 3400f;
	static readonly float[] stationAt = { 200f, 1200f, 2200f, 3200f };

	/// A main track: its platform number, its place across the line, the side its platform is on
	/// (+1 toward +z) and the way its trains run.
	class Track
	{
		public int platform;
		public float z, side;
		public bool up;
		public CurvySpline spline;
		public Track(int platform, float z, float side, bool up) { this.platform = platform; this.z = z; this.side = side; this.up = up; }
	}

	public static void Build()
	{
		// The scene's lighting settings, which the weather changes: no fog.
		RenderSettings.fog = false;
		Make("TrackManager").AddComponent<TrackManager>();
		Make("GameController").AddComponent<GameController>();
		Make("Gameinstantiator").AddComponent<Gameinstantiator>();
		GameObject canvas = Make("Canvas");
		canvas.AddComponent<Canvas>();
		MakeText("logtext", canvas);
		Make("CrashManager").AddComponent<CrashManager>();
		BuildTrack();

		Make("PeopleManager").AddComponent<PeopleManager>();
		GameObject samples = Make("PeopleSample");
		for (int i = 0; i < 14; i++)
		{
			GameObject figure = Make("Passenger" + i, samples, -1000f, -1000f, -1000f);
			figure.AddComponent<Animator>();
			figure.AddComponent<MeshRenderer>();
		}
		GameObject master = Make("stationMaster", null, -1000f, -1000f, -1010f);
		master.AddComponent<Animator>();
		Make("stationMasterFlag", master, 0.5f, 1.5f).AddComponent<MeshRenderer>();

		Make("medium_terrain").AddComponent<MeshRenderer>();
		Make("cloning_lowdetail").AddComponent<MeshRenderer>();
		for (int i = 0; i < 4; i++)
		{
			GameObject platforms = Make("Platforms" + (i + 1), null, stationAt[i] - 40f, 0f, 12f);
			platforms.tag = "static";
			platforms.AddComponent<MeshRenderer>();
		}
		GameObject sun = Make("Sun", null, 0f, 100f);
		sun.AddComponent<Light>();
		// WeatherInitialiser switches the lightning on for a storm.
		sun.AddComponent<Lightning>().enabled = false;
		// The thunder clips the lightning plays at the camera.
		sun.GetComponent<Lightning>().LightningSounds = new List<AudioClip> { new AudioClip { name = "Thunder0" }, new AudioClip { name = "Thunder1" } };
		Make("NightLight", null, 0f, 50f).AddComponent<Light>();
		Make("RainOutside").AddComponent<MeshRenderer>();
		foreach (string weather in new[] { "Rain", "Storm" })
		{
			GameObject fx = Make(weather);
			fx.AddComponent<AudioSource>();
			for (int i = 0; i < 2; i++) Make("FX_" + weather + i, fx).AddComponent<MeshRenderer>();
		}
	}

	static void BuildTrack()
	{
		GameObject set = Make("TrackSet");
		TrackSet trackSet = set.AddComponent<TrackSet>();
		trackSet.stations = new[] { 1, 2, 3, 4 };
		set.AddComponent<TrackSetData>().stationIDs = new List<int> { 1, 2, 3, 4 };
		// The high-detail terrains are templates, kept under an inactive holder out of sight.
		GameObject high = Make("HighTerrains");
		high.SetActive(false);
		trackSet.high_terrains = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			trackSet.high_terrains[i] = Make("high_terrain" + i, high, trackLength * i / 2f);
			trackSet.high_terrains[i].AddComponent<MeshRenderer>();
		}

		// In hierarchy order, which is the order Game and TrackSet look for a free platform in.
		Track up2 = new Track(2, 5f, 1f, true), up1 = new Track(1, 0f, -1f, true), up3 = new Track(3, 10f, -1f, true), up4 = new Track(4, 15f, 1f, true);
		Track down5 = new Track(5, 25f, -1f, false), down6 = new Track(6, 30f, 1f, false);
		Track[] tracks = { up2, up1, up3, up4, down5, down6 };
		GameObject tracksParent = Make("Tracks", set);
		foreach (Track t in tracks)
		{
			GameObject g = Make("Track" + t.platform, tracksParent);
			t.spline = g.AddComponent<CurvySpline>();
			Make("CP000", g, 0f, 0f, t.z);
			Make("CP001", g, trackLength, 0f, t.z);
		}

		GameObject stations = Make("Stations", set);
		for (int i = 0; i < stationAt.Length; i++)
			foreach (Track t in tracks) Station(stations, t, i + 1, t.up, StationAt(t, i));
		// Each terminus platform's item facing the way back, next to its item, with nothing between.
		foreach (Track t in tracks)
		{
			if (t.up) Station(stations, t, 4, false, stationAt[3] + 1f);
			else Station(stations, t, 1, true, stationAt[0] - 1f);
		}

		GameObject signals = Make("Signals", set), limits = Make("SpeedLimits", set);
		foreach (Track t in tracks)
		{
			Limit(limits, t, "Buffer", 20f, -10, -10);
			Limit(limits, t, "Buffer", trackLength - 20f, -10, -10);
			for (int i = 0; i + 1 < stationAt.Length; i++)
			{
				// A leg from the station it leaves (from) to the one it comes to (to), in the track's running direction.
				float s = t.up ? 1f : -1f, from = StationAt(t, t.up ? i : i + 1), to = StationAt(t, t.up ? i + 1 : i);
				int next = t.up ? i + 2 : i + 1;
				Signal(signals, t, "Signal" + next + "_P" + t.platform + "_starter", from + 20f * s);
				Limit(limits, t, "SpeedLimit" + next, from + 250f * s, 30, 80);
				Limit(limits, t, "SpeedLimit" + next, to - 250f * s, 80, 40);
				Signal(signals, t, "Signal" + next + "_P" + t.platform + "_home", to - 150f * s);
				Limit(limits, t, "SpeedLimit" + next, to - 100f * s, 40, 40);
			}
		}

		GameObject connectors = Make("Connectors", set);
		for (int i = 0; i + 1 < stationAt.Length; i++)
		{
			Crossover(connectors, "Crossover" + (i + 1) + "_P3_P4", up3, up4, i == 1 ? StationAt(up4, i + 1) - 140f : stationAt[i] + 80f);
			Crossover(connectors, "Crossover" + (i + 1) + "_P2_P3", up2, up3, stationAt[i] + 150f);
			// Running backward: from platform 5 at 150 past the station to platform 6 at 210.
			Crossover(connectors, "Crossover" + (i + 2) + "_P5_P6", down6, down5, stationAt[i + 1] - 210f);
		}
		// Back from the termini, for trains turned round there: running backward from platforms 1 and 2
		// of station 4 onto the track of platform 5, from 3 and 4 onto 6 (leaving 240 to 300 before the
		// station, joining 60 further on); running forward from platforms 5 and 6 of station 1 onto 1
		// and 4 (180 to 240 past it).
		Track[] ups = { up1, up2, up3, up4 };
		for (int i = 0; i < ups.Length; i++)
		{
			Track down = i < 2 ? down5 : down6;
			Crossover(connectors, "Return4_P" + ups[i].platform + "_P" + down.platform, down, ups[i], stationAt[3] - 300f - 20f * i);
		}
		Crossover(connectors, "Return1_P5_P1", down5, up1, stationAt[0] + 180f);
		Crossover(connectors, "Return1_P6_P4", down6, up4, stationAt[0] + 180f);
	}

	/// Where a track's platform of a station is: platform 4 of station 3 lies 70 further on than the others.
	static float StationAt(Track t, int i) => stationAt[i] + (t.platform == 4 && i == 2 ? 70f : 0f);

	/// An object placed on a track at a distance, as SplineAlign keeps it.
	static GameObject OnTrack(string name, GameObject parent, Track t, float distance)
	{
		GameObject g = Make(name, parent);
		SplineAlign align = g.AddComponent<SplineAlign>();
		align.Spline = t.spline;
		align.Distance = distance;
		align.Align();
		return g;
	}

	static void Item(GameObject g, TrackItemType type) { g.AddComponent<TrackItem>().trackItemType = type; }

	/// A station item facing the way a train must run to stop there (up: forward), with its
	/// platform's people positions alongside the train behind it.
	static void Station(GameObject parent, Track t, int id, bool up, float distance)
	{
		Direction direction = up ? Direction.forward : Direction.backward;
		GameObject g = OnTrack("Station" + id + "_P" + t.platform + "_" + direction, parent, t, distance);
		StationController station = g.AddComponent<StationController>();
		station.station_id = id;
		station.platform_id = t.platform;
		station.direction = direction;
		// Running toward +x the +z side is on the left.
		station.platformPosition = (t.side > 0f) == up ? PlatFormPosition.left : PlatFormPosition.right;
		Item(g, TrackItemType.station);

		float back = up ? -1f : 1f, z = t.z + 4f * t.side;
		GameObject people = Make("people", g);
		GameObject idle = Make("Idle Positions", people), sitting = Make("Sitting Positions", people), walking = Make("Walking Paths", people);
		for (int i = 0; i < 12; i++) Point("Idle" + i, idle, distance + back * (4f + 6f * i), z);
		for (int i = 0; i < 3; i++) Point("Seat" + i, sitting, distance + back * (15f + 20f * i), z + 2f * t.side);
		for (int i = 0; i < 4; i++)
		{
			GameObject path = Make("Path" + i, walking);
			for (int c = 0; c < 3; c++) Point("" + c, path, distance + back * (10f + 15f * i + 8f * c), z + 0.5f * c * t.side);
		}
		Point("stationMasterPoint", people, distance - back * 3f, z);
	}

	static void Point(string name, GameObject parent, float x, float z) { Make(name, parent).transform.position = new Vector3(x, 0f, z); }

	/// A signal with its camera place and its lamp, on the driver's left.
	static void Signal(GameObject parent, Track t, string name, float distance)
	{
		GameObject g = OnTrack(name, parent, t, distance);
		g.AddComponent<SignalController>().direction = t.up ? Direction.forward : Direction.backward;
		Item(g, TrackItemType.Signal);
		float left = t.up ? -1f : 1f;
		Make("campos4", g, left * 4f, 3f);
		GameObject lamp = Make("SignalLamp", g, left * 2.5f, 4f);
		lamp.AddComponent<ChangingSignal>().signalitem = g;
		Make("SignalGreen", lamp, 0f, 0.4f).AddComponent<MeshRenderer>().enabled = false;
		Make("SignalRed", lamp, 0f, -0.4f).AddComponent<MeshRenderer>();
	}

	/// A speed limit: behind is the limit a train running the track's way has up to it, ahead the
	/// one after it; -10 marks a buffer.
	static void Limit(GameObject parent, Track t, string name, float distance, int behind, int ahead)
	{
		GameObject g = OnTrack(name + "_P" + t.platform + "_" + distance, parent, t, distance);
		g.AddComponent<SpeedLimitController>().speedlimit = t.up ? new[] { behind, ahead } : new[] { ahead, behind };
		Item(g, TrackItemType.speedlimit);
	}

	/// A crossover between two tracks: CP000 on the first at a distance, CP002 on the second 60
	/// further on. Running forward a train crosses from the first to the second, backward the other way.
	static void Crossover(GameObject parent, string name, Track from, Track to, float distance)
	{
		GameObject g = Make(name, parent);
		g.AddComponent<CurvySpline>();
		g.AddComponent<ConnectingTrack>().directionCompatible = new[] { Direction.forward, Direction.backward };
		Item(OnTrack("CP000", g, from, distance), TrackItemType.trackchange);
		Make("CP001", g, distance + 30f, 0f, (from.z + to.z) / 2f);
		Item(OnTrack("CP002", g, to, distance + 60f), TrackItemType.trackchange);
	}

	/// The TrainManager template's TrainSpawner: engine, coach and end-car models and the walkers
	/// that run them. They are templates of their own, not children of the spawner. Lengths are in
	/// units: the longest train (engine 16, six coaches 9 and an end car 9) is 79, within the 80 the
	/// platforms leave.
	public static void BuildTrains(TrainSpawner spawner)
	{
		spawner.indian_train_engines = new GameObject[3];
		spawner.Engine = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			spawner.indian_train_engines[i] = EngineModel("Train" + (i + 1) + "_Engine_c", 14f + i);
			spawner.Engine[i] = EngineWalker("EngineController" + (i + 1), 110f + 25f * i, 6f + i);
		}
		string[] coaches = { "Compartment_passenger01_c", "Compartment_passenger02_c", "Compartment_passenger03_c", "Compartment_goods01_c", "Compartment_goods02_c" };
		spawner.indian_train_compart = new GameObject[coaches.Length];
		for (int i = 0; i < coaches.Length; i++)
		{
			bool passenger = i < 3;
			GameObject coach = Model(coaches[i], passenger ? 9f : 8f, passenger ? TrainLength.CoachType.passenger : TrainLength.CoachType.goods);
			Make("campos7", coach);
			foreach (string side in new[] { "left", "right" })
				foreach (string swing in new[] { "clockwise", "anticlockwise" })
					Make(side + "_door_" + swing, coach, side == "left" ? 1.5f : -1.5f, 1f, swing == "clockwise" ? -2f : -1f).AddComponent<MeshRenderer>();
			if (i == 0) Make("campos3", coach, 0f, 3f);
			spawner.indian_train_compart[i] = coach;
		}
		spawner.indian_last_compart = new[] { Model("TrainPassenger-End_c", 9f, TrainLength.CoachType.passenger), Model("TrainGoods-End_c", 8f, TrainLength.CoachType.goods) };
		Make("campos3", spawner.indian_last_compart[1], 0f, 3f);

		GameObject walker = new GameObject("CompartmentController");
		walker.AddComponent<SplineWalkerDistance>();
		Item(walker, TrackItemType.Compartment);
		walker.AddComponent<CompartmentController>();
		spawner.Compartment = walker;
	}

	/// A body with its length; its front is toward -z, as PhysicalPosition turns it.
	static GameObject Model(string name, float length, TrainLength.CoachType type)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<MeshRenderer>();
		TrainLength train = g.AddComponent<TrainLength>();
		train.length = length;
		train.coachType = type;
		return g;
	}

	static GameObject EngineModel(string name, float length)
	{
		GameObject g = Model(name, length, TrainLength.CoachType.engine);
		float front = -length / 2f;
		Make("cabinlight", g, 0f, 2.5f, front + 2f).AddComponent<Light>();
		Make("headlight", g, 0f, 2f, front - 0.5f).AddComponent<Light>();
		Make("outviewlight", g, 0f, 2.5f, front).AddComponent<Light>();
		Make("UltralightBeam", g, 0f, 2f, front - 10f).AddComponent<MeshRenderer>();
		Make("TrainCabin", g, 0f, 2f, front + 1.5f).AddComponent<MeshRenderer>();
		// The camera places look ahead, toward the front.
		// The cabin camera's yaw range starts 15 below campos0's own yaw (CamRotate): pos0 turns ahead.
		Ahead(Make("pos0", Make("campos0", g, 0.5f, 2.6f, front + 1.5f)));
		Ahead(Make("campos1", g, -0.5f, 2.6f, front + 1.2f));
		Ahead(Make("campos2", g, 0f, 2.2f, front - 0.2f));
		Ahead(Make("campos5", g, 0f, 4f, front + 3f));
		Make("campos6", g, 0f, 1.5f);
		Make("Right_campos", g, -6f, 2f).transform.localEulerAngles = new Vector3(0f, 90f, 0f);
		Make("Left_campos", g, 6f, 2f).transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		if (name == "Train1_Engine_c") Make("glassbar", g, 0f, 2.6f, front + 1f).AddComponent<MeshRenderer>();
		return g;
	}

	static GameObject Ahead(GameObject g)
	{
		g.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		return g;
	}

	static readonly string[] trainNames = { "SUNRISE EXPRESS", "COASTAL MAIL", "VALLEY EXPRESS", "HARBOUR LINK", "DECCAN FLYER", "RIVER QUEEN", "HILL MAIL", "DESERT EXPRESS" };
	static readonly string[] freightNames = { "GOODS 101", "GOODS 205", "CEMENT SPECIAL", "COAL RAKE 12", "STEEL FREIGHT", "GRAIN SPECIAL", "CONTAINER 7", "OIL TANKERS" };

	/// An engine's walker; its child 0 holds the engine's top speed (km/h) and its pull from a
	/// standstill at full throttle (km/h a second).
	static GameObject EngineWalker(string name, float topSpeed, float acceleration)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<SplineWalkerDistance>();
		Item(g, TrackItemType.Train);
		TrainController train = g.AddComponent<TrainController>();
		train.trainName = trainNames;
		train.freightTrainName = freightNames;
		g.AddComponent<TrainPathFinder>();
		EnginePowerCalculation power = Make("EnginePower", g).AddComponent<EnginePowerCalculation>();
		power.topSpeed = topSpeed;
		power.acceleration = acceleration;
		return g;
	}
}
