/*
 * Route data for the menus and the game: the station names of each tier, the number of tiers, and
 * the least and most cars a train may have. The tables are set where they are declared, so a
 * TierData made with AddComponent (as the run scene makes its own) has them at once. The route
 * screen and the run read tier 0's names; a track set has four stations, ids 1 to 4. Trains count
 * tiers from 1 (the selection screens' first screen), and there is one tier.
 */
using UnityEngine;
using System.Collections.Generic;

public class TierData : MonoBehaviour
{
	/// <summary>
	/// Station names, one list per tier, indexed by station id - 1.
	/// </summary>
	public List<List<string>> cities = new List<List<string>> {
		new List<string> { "MUMBAI", "STATION 2", "STATION 3", "STATION 4" }
	};

	public int no_of_tiers = 1;

	public int min_cars = 2;

	public int max_cars = 6;

	/// <summary>
	/// Nothing is left to fill: the tables are there from the start.
	/// </summary>
	public void Init()
	{
	}
}
