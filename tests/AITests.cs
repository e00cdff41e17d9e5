using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// The AI trains in the run scene (seed 1; Quick mode from station 1, so AI trains stand at stations
/// 2 to 4). Long stretches of game time run with a raised Time.timeScale (fewer, longer frames).
public class AITests : HostTest
{
	void Begin(params string[] route) { Do("click QuickMode", "click Select", "click Select"); Do(route); Do("click Select"); }

	/// The AI train on that track nearest that distance.
	static TrainController Train(string track, float at)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(AITrainManager)).Select(a => ((AITrainManager)a).GetComponent<TrainController>())
			.Where(t => t.current_track.name == track).OrderBy(t => Mathf.Abs(t.current_position - at)).First();
	}

	static AITrainManager AI(TrainController t) { return t.GetComponent<AITrainManager>(); }

	static TrackItem Item(string name) { return GameObject.Find(name).GetComponent<TrackItem>(); }

	/// Runs that much game time, `scale` times faster, or less if the condition comes to hold first.
	void Run(float seconds, Func<bool> until = null, float scale = 8f)
	{
		Time.timeScale = scale;
		try { for (float end = Time.time + seconds; Time.time < end && !(until?.Invoke() ?? false);) Do("wait 0.1"); }
		finally { Time.timeScale = 1f; }
	}

	void WaitFor(Func<bool> done, float seconds, float scale = 8f)
	{
		Run(seconds, done, scale);
		Assert.True(done(), "not within " + seconds + " s");
	}

	bool Says(string message) { return TextOf("message_Text") == message; }

	/// A readout of the HUD's panel.
	static float Hud(AlertType panel) { return float.Parse(Game.messagingSystem.alertText[(int)panel].text.TrimEnd('%'), CultureInfo.InvariantCulture); }

	/// The x of the first place `where` gives.
	static float X(string where) { return float.Parse(where.Split(" at (")[1].Split(',')[0], CultureInfo.InvariantCulture); }

	[Fact]
	public void AITrainsLeaveTheirPlatformsAndGoOnToFurtherStations()
	{
		Begin();
		Do("wait 3");
		TrainController up = Train("Track2", 1200f), last = Train("Track1", 2200f);
		Assert.Equal((3, 4), (up.target_station, last.target_station));
		float from = X(Do("where " + up.name));
		Run(30f);
		Assert.True(X(Do("where " + up.name)) > from + 50f);
		// At station 4, a terminus, it turns round and takes station 3; the other comes to 3 and takes 4.
		WaitFor(() => last.direction == Direction.backward, 150f);
		Assert.Equal(3, last.target_station);
		Assert.InRange(last.current_position, 3080f, 3200f);
		WaitFor(() => up.target_station == 4, 30f);
		Assert.InRange(up.current_position, 2190f, 2205f);
		// Both go on: one back over the return crossover once a platform of station 3 is free, the other to 4.
		WaitFor(() => last.current_position < 3050f && up.current_position > 2250f, 150f);
	}

	[Fact]
	public void AIWaitsForARouteStopsAtRedGoesOnGreenAndSlowsForATrackChanger()
	{
		Begin();
		AITrainManager[] all = null;
		WaitFor(() => (all = UnityEngine.Object.FindObjectsOfType(typeof(AITrainManager)).Cast<AITrainManager>().ToArray()).Length == 6, 5f, 1f);
		Assert.All(all, a => Assert.True(a.GetComponent<TrainPathFinder>().selected_path == null && a.speed == 0f && a.state == AIState.stop));
		// Station 3, platform 1: another train holds its home signal, so its starter stays red.
		TrainController held = Train("Track1", 2200f), crossing = Train("Track2", 1200f);
		TrackItem home = Item("Signal4_P1_home"), starter = Item("Signal4_P1_starter");
		home.subscribe(Game.player.GetComponent<TrackItem>(), null);
		// Station 2, platform 2: its route crosses to platform 3 at 1350, here in an 80 zone.
		GameObject.Find("SpeedLimit3_P2_1450").GetComponent<SpeedLimitController>().speedlimit = new[] { 80, 80 };
		float fastest = 0f;
		bool approached = false;
		WaitFor(() =>
		{
			fastest = Mathf.Max(fastest, AI(crossing).speed);
			approached |= AI(crossing).state == AIState.approchingTrackchanger;
			return crossing.is_connecting_spline;
		}, 40f, 1f);
		Assert.True(fastest > 40f && approached);
		for (int i = 0; i < 20; i++)
		{
			Do("wait 0.5");
			Assert.True(AI(crossing).speed <= 30f && AI(crossing).state == AIState.inTrackchanger);
		}

		Assert.Equal((0f, AIState.stop, SignalState.Red), (AI(held).speed, AI(held).state, starter.GetComponent<SignalController>().state));
		Assert.InRange(starter.track_position - held.current_position, 10f, 11f);
		home.removeSubscription(Game.player.GetComponent<TrackItem>(), null);
		GameController.trackManager.refreshAllTrains(null);
		WaitFor(() => held.current_position > starter.track_position, 15f, 1f);
		Assert.Equal(SignalState.Green, home.GetComponent<SignalController>().state);
	}

	[Fact]
	public void PlayerDrivesTheWholeRouteWithTheAIRunning()
	{
		Begin("click ToDown", "click ToDown");
		Assert.Equal(new[] { 1, 2 }, Game.gameData.stations);
		WaitFor(() => Says("PASSENGERS HAVE BOARDED; YOU MAY PROCEED"), 20f, 1f);
		TrainController ai = Train("Track2", 1200f);
		float aiFrom = ai.current_position;
		string[] lever = Do("show").Split('\n').First(l => l.Contains("AccCollider at ")).Split(' ');
		string x = lever[lever.Length - 2], y = lever[lever.Length - 1];
		// The lever up as far as it goes: full throttle.
		Do($"press {x} {y}", $"move {x} {int.Parse(y) + 1000}", "release");
		Assert.Equal(100f, Hud(AlertType.acceleration));
		// Off when the distance to the station is about what the brakes need (8 km/h a second).
		Func<float, bool> near = more => Hud(AlertType.next_station) < (float)Math.Pow(0.205f * Hud(AlertType.trainspeed), 2) / 3.3f + more;
		WaitFor(() => near(60f), 120f);
		WaitFor(() => near(10f), 10f, 1f);
		Do($"press {x} {y}", $"move {x} {int.Parse(y) - 1000}", "release");
		WaitFor(() => Says("SIMULATION SUCCESSFULLY COMPLETED"), 20f, 1f);
		Assert.True(ai.current_position > aiFrom + 300f);
	}
}
