using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The run's surroundings: weather, people, sounds, shadow, lamps, detail, cameras, ads.
public class SurroundingsTests : HostTest
{
	// Statics a fresh start of the program would have.
	public SurroundingsTests() { PauseMenuManager.isGamePause = false; HomeKey.handAd = false; }

	static PlayerTrainManager Player => Game.playerTrainManager;
	static bool Hud => Game.inputController != null && Game.inputController.pauseMenuManager.Hud_Component.activeSelf;
	static bool Active(string name) => GameObject.Find(name) != null;
	static Color C(byte r, byte g, byte b, byte a = 5) => new Color32(r, g, b, a);
	static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.02f;
	static (Color, int) Master => (PeopleManager.flagMat.color, PeopleManager.stationMasterAnimator.GetInteger("animint"));
	static float MasterX => PeopleManager.stationMaster.transform.position.x;

	/// Runs game time at scale (fewer, longer frames) for seconds or until `until`.
	void Run(float seconds, Func<bool> until = null, float scale = 1f)
	{
		Time.timeScale = scale;
		try { for (float end = Time.time + seconds; Time.time < end && !(until?.Invoke() ?? false);) Do("wait 0.03"); }
		finally { Time.timeScale = 1f; }
	}

	/// Quick mode with these prefs, Begin, on until the weather is set (with board, the doors close).
	void Begin(bool board, params (string, int)[] prefs)
	{
		foreach ((string key, int value) in prefs) PlayerPrefs.SetInt(key, value);
		Do("click QuickMode", "click Select", "click Select", "click Select");
		if (board) Run(20f, () => Hud, 8f);
		Run(board ? 0.01f : 3f, () => !board && WeatherInitialiser.dirLight != null, board ? 1f : 4f);
	}

	[Fact]
	public void WeatherAndTimeOfDayFollowTheTable()
	{
		string[] sky = { "sKY-01", "sKY-11", "sKY-09", "sKY-05" };
		Color[] back = { C(139, 164, 199), C(119, 153, 188), C(121, 155, 201), C(161, 93, 48) };
		float[] angle = { 45f, 70f, 135f, 180f }, intensity = { 0.12f, 0.2f, 0.21f, 0.13f };
		for (int w = 0; w < 5; w++)
			for (int t = 0; t < 5; t++)
			{
				Start(1);
				Begin(false, ("gamedata_weather", w), ("gamedata_time", t));
				bool night = t == 4;
				Light sun = WeatherInitialiser.dirLight;
				Assert.Equal(night ? "sKY-18" : w == 0 ? sky[t] : w == 1 ? "sKY-2" : w > 2 ? "sKY-17" : null, GameObject.Find("Sky(Clone)").renderer.material.mainTexture?.name);
				Assert.Equal(night ? C(11, 13, 12) : w == 0 ? back[t] : w == 1 ? C(115, 115, 115) : w == 2 ? Color.white : C(122, 122, 133), Game.RenderTrainCam.GetComponent<Camera>().backgroundColor);
				Assert.Equal(night ? C(25, 25, 25, 255) : w == 0 && t == 3 ? C(212, 167, 100, 255) : C(100, 100, 100, 255), RenderSettings.ambientLight);
				Assert.Equal(night ? 0f : w == 1 || w > 2 ? 0.07f : intensity[t], sun.intensity);
				Assert.True(night || Near(Quaternion.Euler(angle[t], 0f, 0f) * Vector3.forward, sun.transform.forward));
				Assert.Equal((night, w == 2), (Active("NightLight"), RenderSettings.fog));
				Assert.True(w != 2 || !night || RenderSettings.fogColor.Equals(C(15, 15, 15, 255)));
				Assert.Equal((w == 3, w == 4, w == 4), (CameraControls.Rain.GetComponent<AudioSource>().isPlaying, CameraControls.Storm.GetComponent<AudioSource>().isPlaying, sun.GetComponent<Lightning>().enabled));
			}
	}

	[Fact]
	public void StormFlashesFadeAndCoolDownAndItsRainShowsOutsideUnderARoof()
	{
		Begin(false, ("gamedata_weather", 4));
		Light sun = WeatherInitialiser.dirLight;
		float on = 0f, dark = 0f, before = 0f;
		var gaps = new List<float>();
		// Frames of 1/15 s until a flash has gone and 5 dark seconds passed.
		while (Time.time < 60f && (gaps.Count == 0 || sun.enabled || Time.time < dark + 5.1f))
		{
			bool was = sun.enabled;
			Run(0.01f, null, 2f);
			if (!was && sun.enabled) gaps.Add((on = Time.time) - dark);
			if (!was && sun.enabled) Assert.Equal(1.5f, sun.intensity);
			else if (was && sun.enabled && gaps.Count > 0) Assert.True(sun.intensity < before);
			else if (was && gaps.Count > 0) Assert.InRange(Time.time - on, 0.2f, 0.87f);
			if (was && !sun.enabled) dark = Time.time;
			before = sun.intensity;
		}
		// Within a strike a cooldown, between strikes 5 s or more.
		Assert.All(gaps, g => Assert.True(g >= 5f || g >= 0.3f && g <= 0.67f));
		Run(20f, () => Hud, 8f);
		// The cabin under station 1's roof, then the signal's view out of it.
		foreach (bool under in new[] { true, false })
		{
			if (!under) Do("click Camera", "click Camera", "click Camera", "click Camera");
			Run(0.7f);
			Assert.Equal((!under, under), (CameraControls.Storm.activeSelf, WeatherInitialiser.rainOutside.activeSelf));
		}
	}

	static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

	/// The figures at the station's idle or sitting places (a walker near one), the master, the flag.
	static GameObject[] Placed(TrackItem station)
	{
		Transform people = station.transform.Find("people");
		GameObject[] placed = Children(GameObject.Find("PeopleSample").transform).Select(t => t.gameObject).Where(g => g.transform.position.x > -900f).ToArray();
		foreach (GameObject g in placed)
		{
			int type = g.GetComponent<HumanMovement>()?.type ?? 4;
			Assert.InRange(Children(people.Find(type == 2 ? "Sitting Positions" : "Idle Positions")).Min(p => Vector3.Distance(p.position, g.transform.position)), 0f, type == 1 ? 2f : 0.01f);
		}
		Assert.InRange(placed.Length, 10, 12);
		Assert.Equal(people.Find("stationMasterPoint").position, PeopleManager.stationMaster.transform.position);
		Assert.Equal((Color.red, 1), Master);
		return placed;
	}

	[Fact]
	public void PeopleWaitBoardTheNearestDoorAndMoveOnToTheNextStation()
	{
		Begin(false);
		Run(4f, () => MasterX > -900f, 2f);
		Run(0.1f);
		GameObject[] placed = Placed(Game.currentStation);
		Run(5f, () => Player.doorState == DoorState.open, 2f);
		// The doors open on the platform's side (left); figures board at their nearest door.
		List<GameObject> doors = HumanMovement.possibleTargets;
		Assert.Same(Player.leftdoors, doors);
		Assert.Equal(0, Master.Item2);
		var from = placed.Where(g => g.GetComponent<HumanMovement>() != null).ToDictionary(g => g, g => g.transform.position);
		Run(10.5f, null, 2f);
		Assert.Equal((Color.green, 1), Master);
		Assert.Contains(from.Keys, g => !g.activeSelf);
		foreach ((GameObject g, Vector3 at) in from.Where(p => !p.Key.activeSelf))
		{
			Vector3 end = g.transform.position;
			int i = Array.FindIndex(HumanMovement.possibleTargetspos, d => new Vector2(d.x - end.x, d.z - end.z).magnitude <= 0.21f);
			Assert.True(Vector3.Distance(at, doors[i].transform.position) <= doors.Min(d => Vector3.Distance(at, d.transform.position)) + 0.05f);
		}
		Assert.All(from.Keys.Where(g => g.activeSelf), g => Assert.Null(g.GetComponent<HumanMovement>()));
		// Sent off fast: 300 units on the station is cleared, 2 s later the next filled.
		PlayerTrainManager.speed = 400f;
		Run(8f, () => MasterX < -900f, 2f);
		Assert.All(placed, g => Assert.True(g.activeSelf && g.transform.position.x == -1000f));
		Run(2.1f);
		Placed(Game.target_station);
	}

	[Fact]
	public void FiguresThatMayNotBoardOrSitAreSetAtStationsWithFewWalkingPathsAndTheRestBoard()
	{
		// Half the figures may not board, half may not sit; the first station has no walking paths.
		Begin(false);
		Transform[] figures = Children(GameObject.Find("PeopleSample").transform).ToArray();
		for (int i = 0; i < figures.Length; i++) figures[i].name += i % 2 == 0 ? "_no_enter" : "_no_sit";
		Transform paths = Game.currentStation.transform.Find("people/Walking Paths");
		foreach (Transform p in Children(paths).ToArray()) UnityEngine.Object.DestroyImmediate(p.gameObject);
		Run(4f, () => MasterX > -900f, 2f);
		Placed(Game.currentStation);
		Run(16f, () => Master.Item1.Equals(Color.green), 2f);
		Assert.Equal((Color.green, 1), Master);
		// The next station keeps one walking path: the walkers take it.
		paths = Game.target_station.transform.Find("people/Walking Paths");
		foreach (Transform p in Children(paths).Skip(1).ToArray()) UnityEngine.Object.DestroyImmediate(p.gameObject);
		PlayerTrainManager.speed = 400f;
		Run(8f, () => MasterX < -900f, 2f);
		Run(2.1f);
		GameObject[] placed = Placed(Game.target_station);
		Assert.Contains(placed, g => g.GetComponent<HumanMovement>()?.path == paths.GetChild(0).gameObject);
	}

	[Fact]
	public void SoundsFollowTheMenuTheDriveTheHornTheMessagesAndThePause()
	{
		AudioSource click = Find<MenuSndController>().clickSource;
		Assert.False(click.isPlaying);
		Do("click QuickMode");
		Assert.True(click.isPlaying);
		Begin(true);
		float master = PlayerPrefs.GetFloat("sound1");
		TrainSoundManager s = Player.soundManager;
		AudioSource[] ui = UISoundManager.AS, track = s.TrackSounds;
		// Standing: the engine idles, the rest is silent; boarding messages are neutral.
		Assert.Equal((master, 0.1f), (AudioListener.volume, s.engine.volume));
		Assert.All(track.Take(4).Append(s.brake_sound), a => Assert.Equal(0f, a.volume));
		Assert.All(ui, a => Assert.False(a.isPlaying));
		Game.inputController.accbrakecontrols.accCounter = 100f;
		Run(2.5f);
		float v = PlayerTrainManager.speed / 200f;
		Assert.Equal((v, 0.433f, 0.95f), (s.speed, (float)Math.Round(s.engine.volume, 3), (float)Math.Round(s.engine.pitch, 3)));
		// Track sound 0 spans speeds 0.01 to 0.3, pitches 0.38 to 1.45; 2 and 3 start higher.
		Assert.Equal(0.38f + (v - 0.01f) / 0.29f * 1.07f, track[0].pitch, 4);
		Assert.True(track[0].volume > 0.5f && track[2].volume + track[3].volume == 0f);
		Do("click Horn", "click EmergencyBrake");
		Assert.True(s.hornManger.hornSounds[Game.gameData.engine_id].isPlaying);
		Assert.Equal(1f / 40f, s.brake_sound.volume, 4);
		// The brake's negative message, a positive one, the two crashes.
		foreach ((int message, int source) in new[] { (0, 1), (3, 0), (32, 3), (13, 4) })
		{
			if (message > 0) Player.messageSystem.messageQueue(message);
			Run(5f, () => ui[source].isPlaying);
			Assert.True(ui[source].isPlaying);
		}
		// View 7's sound, until the view changes; the pause mutes.
		while (Game.inputController.cameracontrols.CamCount != 7) Do("click Camera");
		Assert.True(ui[5].isPlaying);
		Do("click Camera", "click Pause");
		Assert.Equal((false, 0f), (ui[5].isPlaying, AudioListener.volume));
		Do("click Resume");
		Assert.Equal(master, AudioListener.volume);
	}

	[Fact]
	public void ShadowFollowsTheNamedTrainAndGoesAsTheCodeSays()
	{
		Do("load StationFigure", "wait 1.9");
		Projector projector = Find<Projector>();
		Camera camera = projector.GetComponent<Camera>();
		Assert.False(projector.enabled || camera.enabled);
		// After 2 s: fitted each frame round the model (16 long: 9.6 each way), turned as the light.
		Transform model = Find<meshlength>().transform, light = GameObject.Find("Directional Light").transform;
		for (int i = 0; i < 2; i++, model.position += new Vector3(5f, 0f, 2f))
		{
			Do("wait 0.2");
			Assert.Equal((true, true, model.position, light.rotation), (projector.enabled, camera.enabled, projector.transform.position, projector.transform.rotation));
			Assert.Equal((9.6f, -9.6f, 9.6f, 9.6f), (camera.orthographicSize, camera.nearClipPlane, camera.farClipPlane, projector.orthographicSize));
		}
		CreateShadow.Instance.RemoveShadow();
		Assert.False(projector.enabled || camera.enabled);
		CreateShadow.Instance.RegisterShadow(model.GetComponentsInChildren<Renderer>(), true);
		Assert.True(projector.enabled && camera.enabled);
		light.gameObject.SetActive(false);
		Assert.True(projector == null && camera == null);
	}

	[Fact]
	public void SignalLampsShowTheirSignalsStateThroughAPause()
	{
		Begin(false);
		ChangingSignal[] lamps = UnityEngine.Object.FindObjectsOfType(typeof(ChangingSignal)).Cast<ChangingSignal>().ToArray();
		bool Green(ChangingSignal l) => l.signalitem.GetComponent<SignalController>().state == SignalState.Green;
		void Shown() => Assert.All(lamps, l => Assert.Equal((Green(l), !Green(l)), (l.transform.Find("SignalGreen").renderer.enabled, l.transform.Find("SignalRed").renderer.enabled)));
		Shown();
		// Routes reserved: signals turn green, and their lamps.
		Run(9f, null, 4f);
		Shown();
		Assert.Contains(lamps, Green);
		// A pause longer than the lamps' check, then a change of an unused signal.
		Do("key Escape");
		Run(3.3f, null, 4f);
		Do("key Escape");
		GameObject.Find("Signal2_P6_home").GetComponent<SignalController>().state = SignalState.Green;
		Run(6f, null, 4f);
		Shown();
	}

	[Fact]
	public void DetailFollowsAdvanced0WhichTheFrameRateCheckOfTheFirstRunSets()
	{
		// Level 0 hides the medium terrain and the people, 2 adds the high terrains; statics are batched.
		foreach (int level in new[] { 0, 2 })
		{
			Start(1);
			Begin(false, ("advanced0", level));
			bool on = level > 0;
			Assert.Equal((on, on, on, on, on), (Active("medium_terrain"), Active("PeopleManager"), Active("PeopleSample"), Game.peopleManager != null, Active("high_terrain1(Clone)")));
			Assert.All(GameObject.FindGameObjectsWithTag("static"), g => Assert.True(g.isStatic));
			Run(6f, () => Active("Checkframerate"), 4f);
			Assert.Equal(level == 0, Active("Checkframerate"));
		}
		// 20 s of 15, 30 and 60 frames a second (frames of 1/30 s scaled).
		Do("load Menu");
		foreach ((float scale, int level) in new[] { (2f, 0), (1f, 1), (0.5f, 2) })
		{
			PlayerPrefs.SetInt("advanced0", 9);
			CheckFrameRate check = new GameObject("Checkframerate").AddComponent<CheckFrameRate>();
			Run(19.9f, null, scale);
			Assert.Equal(9, PlayerPrefs.GetInt("advanced0"));
			Run(0.2f, null, scale);
			Assert.Equal(level, PlayerPrefs.GetInt("advanced0"));
			Run(4f, null, scale);
			Assert.True(check == null);
		}
	}

	[Fact]
	public void SideButtonsSkyAndCamerasMoveAsTheirCodeSays()
	{
		// The side buttons keep AutoHide with advanced4 on only.
		foreach (int on in new[] { 0, 1 })
		{
			Start(1);
			Begin(true, ("advanced4", on));
			Assert.Equal(on == 1, Game.inputController.SideButtonParent.GetComponent<AutoHide>() != null);
		}
		Transform camera = Camera.main.transform;
		Assert.Equal(new Vector3(camera.position.x, 97f, camera.position.z), GameObject.Find("Sky(Clone)").transform.position);
		// Cabin view: one finger (not on the right sixth) turns within yaw -15..20, pitch -5..25; two
		// fingers zoom within 15..50 degrees, in view 1 30..60, in view 2 not.
		Do("press 300 300", "move 315 285", "release", "press 1100 500", "move 1200 400", "release");
		Assert.True(Near(new Vector3(10f, 20f, 0f), camera.localEulerAngles));
		Do("press 300 300", "move 400 200", "release");
		Assert.True(Near(new Vector3(25f, 20f, 0f), camera.localEulerAngles));
		foreach ((string zoom, float fov) in new[] { ("450 300 750 300", 20f), ("400 300 800 300", 15f), ("click Camera", 60f), ("400 300 800 300", 30f), ("590 300 610 300", 60f), ("click Camera", 60f), ("450 300 750 300", 60f) })
		{
			Do(zoom.StartsWith("click") ? new[] { zoom } : new[] { "press 500 300 700 300", "move " + zoom, "release" });
			Assert.Equal(fov, Camera.main.fieldOfView, 3);
		}
		// View 2 follows campos2 from 0.1 behind, looking at it.
		Do("wait 2");
		Transform target = camera.GetComponent<SmoothFollow>().target;
		Assert.Equal("campos2", target.name);
		Assert.True(Near(target.position - Quaternion.Euler(0f, target.eulerAngles.y, 0f) * Vector3.forward * 0.1f, camera.position));
		Assert.True(Near((target.position - camera.position).normalized, camera.forward));
	}

	[Fact]
	public void ResumingShowsTheCustomAdTwoSecondsLaterUnlessSkipped()
	{
		int Ads(params string[] lines)
		{
			TextWriter console = Console.Out, output = new StringWriter();
			Console.SetOut(output);
			try { Do(lines); }
			finally { Console.SetOut(console); }
			return output.ToString().Split("ShowAd(custom)").Length - 1;
		}
		Assert.Equal((0, 1), (Ads("pause", "resume", "wait 1.9"), Ads("wait 0.2")));
		// The next resume clears the ad's mark, the next the resume's; the fourth shows again.
		Assert.Equal((0, 1), (Ads("pause", "resume", "wait 2.1", "pause", "resume", "wait 2.1"), Ads("pause", "resume", "wait 2.1")));
		// A menu's ad marks the next resume to skip.
		Assert.Equal(1, Ads("pause", "resume", "pause", "resume", "click QuickMode", "pause", "resume", "wait 2.1"));
	}
}
