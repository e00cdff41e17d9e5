/*
 * Marks a station track item: the station and platform ids, the direction a train must travel to
 * stop there, and the side the platform is on, which picks the doors that open.
 */
using UnityEngine;

public class StationController : MonoBehaviour
{
	public int station_id;

	public int platform_id;

	public Direction direction;

	public PlatFormPosition platformPosition;
}
