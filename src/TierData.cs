/*
 * Route data for the menus and the game: the station names of each tier, the number of tiers, and
 * the least and most cars a train may have. Only the members other scripts use are declared so
 * far; the behaviour is not written yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class TierData : MonoBehaviour
{
	/// <summary>
	/// Station names, one list per tier, indexed by station id - 1.
	/// </summary>
	public List<List<string>> cities;

	public int no_of_tiers;

	public int min_cars;

	public int max_cars;

	public void Init()
	{
	}
}
