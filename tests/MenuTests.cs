/*
 * Drives the menu screens through HostTest's commands. Each test gets its own empty data folder
 * and a Menu scene started with seed 1, then clicks buttons by name. Results are read from the
 * `show` listing via TextOf, from static state such as Game.gameData, PlayerPrefs and
 * MenuITS.tierData, or from which menu components exist. The options test restarts the program on
 * the same folder to see what persists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
	[Fact]
	public void StartShowsTheMainMenu()
	{
		string[] buttons = Do("show").Split('\n').Where(l => l.StartsWith("[button]")).ToArray();
		// Only `show` lines starting with [button] count, compared in listing order by the last
		// segment of their path.
		Assert.Equal(new[] { "InstantMode", "QuickMode", "Store", "Options", "EnjoyYes", "EnjoyNo" }, buttons.Select(b => b.Split('/').Last()));
	}

	[Fact]
	public void QuickModeLeadsThroughTheScreensToTheRun()
	{
		Do("click QuickMode", "click Engine2");
		Assert.Equal("ENGINE SELECTION", TextOf("bottomBarText"));
		Do("click Select");
		Assert.Equal(1, Game.gameData.engine_id);
		Assert.Equal(1, PlayerPrefs.GetInt("gamedata_engine"));
		Assert.Equal("COACH SELECTION", TextOf("bottomBarText"));
		Do("click Coach2", "click CarsUp", "click Select");
		Assert.Equal(1, Game.gameData.compartment_id);
		Assert.Equal(5, Game.gameData.number_of_cars);
		Assert.Equal("Begin", TextOf("Select/label"));
		// Evening and Foggy are set on the last screen; Select then loads TrackSet0, whose panels
		// and weather are checked.
		Do("click Evening", "click Foggy", "click Select");
		Assert.Equal("TrackSet0", Application.loadedLevelName);
		Assert.Equal("MUMBAI", TextOf("FromStation"));
		Assert.Equal("STATION 4", TextOf("ToStation"));
		Assert.Equal("3", TextOf("NumberOfStops"));
		Assert.Equal("15:00", TextOf("Time"));
		Assert.Equal(2, Game.gameData.weather);
	}

	[Fact]
	public void OptionsAreSavedAndShownOnTheNextStart()
	{
		Do("click Options");
		Assert.Equal("advanced1: OFF", TextOf("advanced1/label"));
		Do("click advanced1", "click sound1", "click Back");
		Assert.Contains("[button] mainCanvas/MainMenu/Options", Do("show"));
		// Start(2) reloads the program on the same data folder, so the ON label and sound1 at 80%
		// can only come from saved options.
		Start(2);
		Do("click Options");
		Assert.Equal("advanced1: ON", TextOf("advanced1/label"));
		Assert.Equal("sound1: 80%", TextOf("sound1/label"));
	}

	[Fact]
	public void BackAndEscapeGoWhereTheScreensSay()
	{
		Do("click QuickMode", "click Back");
		Assert.True(Find<MainMenu>() != null);
		// Escape steps back one screen: from coaches to engines here, and below from the
		// quick-mode screen to coaches.
		Do("click QuickMode", "click Select", "key Escape");
		Assert.True(Find<EngineSelectionMenu>() != null && Find<CompartmentSelectionMenu>() == null);
		Do("click Select", "click Select", "key Escape");
		Assert.True(Find<CompartmentSelectionMenu>() != null && Find<QuickModeMenu>() == null);
		Do("click Select", "click Back", "click Back", "key Escape");
		Assert.True(Find<MainMenu>() != null);
		Do("click Options", "key Escape");
		Assert.True(Find<MainMenu>() != null && Find<OptionsMenu>() == null);
		Assert.False(EngineHost.QuitRequested);
		// Only Escape on the main menu requests a quit; the same key on Options just returned to
		// the menu.
		Do("key Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void PopupButtonsDoWhatTheMainMenuSays()
	{
		MainMenu menu = Find<MainMenu>();
		Assert.True(menu.enjoyMenu.activeInHierarchy && !menu.rateMenu.activeSelf && !menu.suggestionMenu.activeSelf && !menu.exitMenu.activeSelf);
		Do("click EnjoyYes");
		Assert.True(menu.rateMenu.activeSelf && !menu.enjoyMenu.activeSelf);
		Do("click RateNo");
		Assert.False(menu.rateMenu.activeSelf);
		Do("load Menu", "click EnjoyNo");
		menu = Find<MainMenu>();
		Assert.True(menu.suggestionMenu.activeSelf);
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// The host prints OpenURL to the console, so output is captured and restored in finally to
		// keep later writes going to the real console.
		System.Console.SetOut(output);
		try { Do("click SuggestionYes"); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("OpenURL: mailto:", output.ToString());
		Assert.False(menu.suggestionMenu.activeSelf);
		Do("click Store");
		Assert.Null(Find<MainMenu>());
	}

	[Fact]
	public void FromAndToStayApartAndWithinTheList()
	{
		Do("click QuickMode", "click Select", "click Select");
		Assert.Equal(("MUMBAI", "STATION 4"), (TextOf("FromStop"), TextOf("ToStop")));
		// At the ends of the list ToUp and FromDown change nothing.
		Do("click ToUp", "click FromDown");
		Assert.Equal(("MUMBAI", "STATION 4"), (TextOf("FromStop"), TextOf("ToStop")));
		Do("click FromUp", "click FromUp", "click FromUp");
		Assert.Equal(("STATION 3", "STATION 4"), (TextOf("FromStop"), TextOf("ToStop")));
		Do("click ToDown");
		Assert.Equal(("STATION 3", "STATION 2"), (TextOf("FromStop"), TextOf("ToStop")));
	}

	[Fact]
	public void CarCountStopsAtTheTierBounds()
	{
		Do("click QuickMode", "click Select");
		for (int i = 0; i < 10; i++) Do("click CarsUp");
		Assert.Equal(MenuITS.tierData.max_cars.ToString(), TextOf("NumberOfCars"));
		for (int i = 0; i < 10; i++) Do("click CarsDown");
		Assert.Equal(MenuITS.tierData.min_cars.ToString(), TextOf("NumberOfCars"));
	}

	[Theory]
	[InlineData("Coach1", 0, new[] { 1, 2, 3, 4 })]
	[InlineData("Coach1", 3, new[] { 4, 3, 2, 1 })]
	[InlineData("Coach5", 0, new[] { 1, 4 })]
	public void BeginBuildsTheStationList(string coach, int from, int[] stations)
	{
		PlayerPrefs.SetInt("gamedata_from", from);
		// Saved indices are zero-based and to is 3 - from, so routes run end to end either way;
		// stations are one-based ids, and Coach5 gives just the two ends, {1, 4}, with
		// number_of_stations 1.
		PlayerPrefs.SetInt("gamedata_to", 3 - from);
		Do("click QuickMode", "click Select", "click " + coach, "click Select", "click Select");
		Assert.Equal(stations, Game.gameData.stations);
		Assert.Equal(stations.Length - 1, Game.gameData.number_of_stations);
	}
}
