/*
 * Tests for the tool scenes: asset bundle download, load and delete, the menu preview, the train
 * builder, click error logging, the back button, UI scaling, the fly camera and the figure scene.
 * Bundle tests run against a local HTTP server from Serve, which lives only while its callback
 * runs. LoadAssets must write the list file before loading the scene that reads it. Output
 * captures console text, and Saved and Count inspect the file and the scene afterwards. The
 * constructor resets statics that earlier tests may have changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ToolTests : HostTest
{
	// Statics a fresh start of the program would have.
	public ToolTests() { selecting_train.clicking_count = 0; SA_BackButton.firstLevel = string.Empty; }

	/// Serves body at /bundle on a free port of 127.0.0.1 (anything else: 404) while run runs; with
	/// ?slow, after 30.5 s, longer than a WWW waits.
	static void Serve(string body, Action<string> run)
	{
		// Binding port 0 lets the system choose a free port; the probe is stopped so HttpListener
		// can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(root);
		server.Start();
		Task.Run(() =>
		{
			// At most ten requests are answered. Once the server stops, GetContext throws and the
			// task returns.
			for (int i = 0; i < 10; i++)
			{
				HttpListenerContext c;
				try { c = server.GetContext(); } catch (Exception) { return; }
				// A slow request waits 30.5 s and is then served normally.
				if (c.Request.Url.Query == "?slow") Thread.Sleep(30500);
				if (c.Request.Url.AbsolutePath == "/bundle") c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
				else c.Response.StatusCode = 404;
				c.Response.Close();
			}
		});
		// Stopping in finally also ends the serving task, even when an assertion inside run fails.
		try { run(root); }
		finally { server.Stop(); server.Close(); }
	}

	/// Loads the AssetBundles scene with a list file of three bundles: Engine4, Coach9 and Wagon at these links.
	void LoadAssets(params string[] links)
	{
		// Labels are matched by position, so at most three links may be passed.
		string[] labels = { "Engine4", "Coach9", "Wagon" };
		ToolScenes.AssetsFile = Path.Combine(data, "assets.xml");
		File.WriteAllText(ToolScenes.AssetsFile, AssetsManager.Serialize(links.Select((l, i) => new AssetType { link = l, version = 1, label = labels[i] }).ToArray()));
		Do("load AssetBundles");
	}

	/// <summary>
	/// The console is restored in finally, so a throwing run cannot leave output redirected.
	/// </summary>
	static string Output(Action run)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { run(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	string Saved(string label) { return Path.Combine(data, "assets", label + ".assetBundles"); }
	static int Count(string name) { return EngineHost.Hierarchy().Count(g => g.name == name); }

	[Fact]
	public void BundlesDownloadLoadFromTheSavedFileAndDelete()
	{
		Serve("Engine4\nCoach9", root =>
		{
			// Index 1 points at an unserved path and gets a 404. Loading from local before any
			// download reports that the file does not exist.
			LoadAssets(root + "bundle", root + "missing", root + "bundle");
			Assert.Contains("Does not exist", Output(() => Do("gui Asset 0from local")));
			Do("gui Asset 0from web");
		});
		// These checks run after the server has stopped, so the later local load reads only the
		// saved file.
		Assert.Equal("Engine4\nCoach9", File.ReadAllText(Saved("Engine4")));
		Assert.Equal(1, Count("Engine4(Clone)"));
		Do("gui Asset 0from local");
		Assert.Equal(2, Count("Engine4(Clone)"));
		Do("gui Delete Asset 0");
		Assert.False(File.Exists(Saved("Engine4")));
	}

	[Fact]
	public void ASecondDownloadStartedBeforeTheFirstEndsGivesEachItsAsset()
	{
		Serve("Engine4\nWagon", root =>
		{
			// The first request is slow, so the second download ends first; each must still load
			// its own label.
			LoadAssets(root + "bundle?slow", root + "missing", root + "bundle");
			Do("gui Asset 0from web", "gui Asset 2from web");
			// The first download ends on the server's clock, not the game's.
			for (DateTime end = DateTime.Now.AddSeconds(10); Count("Engine4(Clone)") + Count("Wagon(Clone)") < 2 && DateTime.Now < end;) Do("wait 0.1");
		});
		Assert.Equal((1, 1), (Count("Engine4(Clone)"), Count("Wagon(Clone)")));
	}

	[Fact]
	public void InitializeListsTheBundlesAndChecksTheSavedFiles()
	{
		LoadAssets("http://127.0.0.1/a", "http://127.0.0.1/b", "http://127.0.0.1/c");
		AssetsManager manager = Find<AssetsManager>();
		Assert.True(manager.isInitialized);
		Assert.Equal(new[] { "Engine4", "Coach9", "Wagon" }, manager.asset_bundles_temp.Select(a => a.label));
		Assert.Equal("http://127.0.0.1/b", manager.asset_bundles_temp[1].link);
		Directory.CreateDirectory(Path.Combine(data, "assets"));
		File.WriteAllText(Saved("Coach9"), "Coach9");
		// Only Coach9 has a saved file, so only index 1 reports downloaded.
		Assert.Equal(new[] { CheckResult.not_downloaded, CheckResult.downloaded, CheckResult.not_downloaded }, Enumerable.Range(0, 3).Select(manager.checkIfExists));
	}

	[Fact]
	public void FailedDownloadReportsFailureAndSavesNothing()
	{
		string said = null;
		Serve("Coach9", root =>
		{
			LoadAssets(root + "bundle", root + "missing", root + "bundle");
			// Index 1 is answered with a 404, which must be reported and must not leave a file.
			said = Output(() => Do("gui Asset 1from web"));
		});
		Assert.Contains("download failure", said);
		Assert.Contains("Asset loading Error", Find<AssetsManager>().status);
		Assert.False(File.Exists(Saved("Coach9")));
	}

	[Fact]
	public void MenuPreviewModelsTurn()
	{
		Do("click QuickMode");
		Transform shown = Menu.MenuObjects.GetComponentsInChildren<trainRotation>()[0].transform;
		Vector3 before = shown.forward;
		Do("wait 1");
		Vector3 after = shown.forward;
		// The angle comes from the arccosine of the dot product of the unit forward vectors, in
		// degrees. One second of turning should give 30 to 50.
		Assert.InRange(System.Math.Acos(before.x * after.x + before.y * after.y + before.z * after.z) * 180 / System.Math.PI, 30, 50);
	}

	[Fact]
	public void BuilderCouplesUpToSevenCoachesBehindTheEngine()
	{
		Do("load TrainBuilder", "click Engine2");
		// Eight coach clicks cycle Coach1 to Coach5. Only eight PhysicalPosition objects, the
		// engine and seven coaches, may exist afterwards.
		for (int i = 0; i < 8; i++) Do("click Coach" + (i % 5 + 1));
		Do("wait 0.2");
		GameObject ahead = selecting_train.Engine_model;
		// The engine's front is at 5 and its centre is midway, so 2x equals front plus rear. For
		// length 10: front 5, rear 15, x 10.
		float rear = 5f + ahead.GetComponent<TrainLength>().length;
		Assert.Equal(5f + rear, 2f * ahead.transform.position.x, 3);
		foreach (GameObject coach in selecting_train.Compartment_model)
		{
			PhysicalPosition p = coach.GetComponent<PhysicalPosition>();
			// Each coach's front reference is the rear reference of the car ahead.
			Assert.Same(ahead.GetComponent<PhysicalPosition>().reference[1], p.reference[0]);
			float front = rear;
			rear += coach.GetComponent<TrainLength>().length;
			// The rear walker's distance is the running sum of lengths from 5.
			Assert.Equal(rear, p.reference[1].GetComponent<SplineWalkerDistance>().Distance);
			Assert.Equal(front + rear, 2f * coach.transform.position.x, 3);
			ahead = coach;
		}
		Assert.Equal(8, EngineHost.Hierarchy().Count(g => g.GetComponent<PhysicalPosition>() != null));
	}

	[Fact]
	public void AClickWhoseHandlerThrowsIsLoggedAndTheProgramGoesOn()
	{
		Do("load TrainBuilder");
		// Clicking a coach before any engine throws inside the handler. The exception is written
		// out, and the next click still reports success.
		Assert.Contains("NullReferenceException", Output(() => Do("click Coach1")));
		Assert.StartsWith("clicked ", Do("click Engine2"));
	}

	[Fact]
	public void BackButtonHidesInItsFirstSceneAndGoesBackThere()
	{
		Do("load Preview", "wait 0.1");
		GameObject back = GameObject.Find("BackButton");
		// In the first scene it was loaded in, the back button is hidden and cannot be clicked.
		Assert.False(back.GetComponent<Renderer>().enabled || back.GetComponent<Collider>().enabled);
		Assert.Contains("OpenURL: http://127.0.0.1/", Output(() => Do("click OpenUrl")));
		Do("click LoadFlyCam", "wait 0.1");
		Assert.Equal("FlyCam", Application.loadedLevelName);
		Assert.True(back.GetComponent<Renderer>().enabled && back.GetComponent<Collider>().enabled);
		Do("click BackButton", "wait 0.1");
		Assert.Equal("Preview", Application.loadedLevelName);
		Assert.False(back.GetComponent<Renderer>().enabled || back.GetComponent<Collider>().enabled);
		Assert.Equal(1, Count("BackButton"));
		GameObject title = GameObject.Find("Title");
		Do("click Restart");
		// Restart reloads the scene: the old Title is destroyed and a new one exists.
		Assert.True(title == null && GameObject.Find("Title") != null);
	}

	[Fact]
	public void UiSizesFollowTheScreenWidth()
	{
		Do("load Preview");
		RectTransform panel = (RectTransform)GameObject.Find("Panel").transform;
		// Sizes scale with width/1280: 256 × 1500/1280 = 300 and 128 × 1500/1280 = 150.
		Assert.Equal(new Vector2(256f, 128f), panel.sizeDelta);
		// The width is restored in finally so other tests see 1280.
		try
		{
			Screen.width = 1500;
			Do("wait 0.2");
			Assert.Equal(new Vector2(300f, 150f), panel.sizeDelta);
			Assert.Equal(75f, panel.anchoredPosition.x, 3);
		}
		finally { Screen.width = 1280; }
	}

	[Fact]
	public void FlyCamReachesEachWaypointInTurn()
	{
		Do("load FlyCam");
		Transform camera = Find<FlyCam>().transform;
		List<Transform> reached = new List<Transform>();
		// Up to 300 steps of 0.1 s, that is 30 s of game time.
		for (int i = 0; i < 300 && reached.Count < 4; i++)
		{
			Do("wait 0.1");
			// A waypoint counts as reached within 10 units. Reached ones are appended in order, so
			// the list equals waypoints only if they are visited in turn.
			reached.AddRange(WaypointCam.waypoints.Where(w => !reached.Contains(w) && (w.position - camera.position).magnitude < 10f));
		}
		Assert.Equal(WaypointCam.waypoints, reached);
	}

	[Fact]
	public void KeysPickTheFigureAnimationAndTheModelMeasuresItself()
	{
		Do("load StationFigure");
		Animator figure = Find<Animator>();
		// Keys Alpha0 to Alpha3 set animint to the key's digit, tested out of order.
		foreach (int n in new[] { 2, 0, 3, 1 })
		{
			Do("key Alpha" + n);
			Assert.Equal(n, figure.GetInteger("animint"));
		}
		Assert.Equal(16f, Find<meshlength>().mylength);
	}
}
