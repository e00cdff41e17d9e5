/*
 * Holds one run's settings; Game reads its stations, engine, car type and car count.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
	public int[] stations;

	public int time;

	public int weather;

	public int tier;

	public int engine_id;

	public int compartment_id;

	public int starting_station;

	public int ending_station;

	public int number_of_stations;

	public int number_of_cars;
}
