/*
 * The in-game alert panel: distance, speed and limit readouts with their labels and units, the
 * signal light and its display, and the parents that group the readouts. It comes as a child of
 * the InputController prefab. Not the same as MessageSystem, the message board. The arrays are
 * indexed by AlertType: 0 signal distance, 1 track-change distance, 2 speed limit, 3 speed,
 * 4 distance to the station, 5 distance to the speed limit, 6 throttle, 7 next speed limit.
 * PlayerTrainManager shows the signal panel, the track-change readout and panel 5 by range itself;
 * PathFound shows or hides the panels that belong to a route: 1, 2, 4 and 7.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagingSystem : MonoBehaviour
{
	public Text[] alertText;

	public Text[] alertLabel;

	public Text[] alertUnit;

	public GameObject SignalLight;

	public GameObject SignalDisplay;

	/// <summary>
	/// Local positions for SignalLight: index 0 for red, 1 for green.
	/// </summary>
	public Vector3[] textposition;

	public GameObject[] text_parent;

	/// <summary>
	/// The state before any train is near an item and before the player has a route: the signal
	/// panel hidden and the route's panels hidden. The track-change readout is left shown, as
	/// PlayerTrainManager takes it at the start.
	/// </summary>
	public void init()
	{
		text_parent[(int)AlertType.upcoming_signal].SetActive(false);
		SignalDisplay.SetActive(false);
		SignalLight.SetActive(false);
		PathFound(false);
	}

	public void PathFound(bool found)
	{
		// The track-change readout keeps its own state inside panel 1, so the panel can be toggled
		// here. The signal panel is left alone: PlayerTrainManager keeps it by range, with or
		// without a route.
		text_parent[(int)AlertType.upcoming_trackchange].SetActive(found);
		text_parent[(int)AlertType.speedlimit].SetActive(found);
		text_parent[(int)AlertType.next_station].SetActive(found);
		text_parent[(int)AlertType.upcoming_speedlimit_number].SetActive(found);
		if (found)
		{
			// SpeedLimitLabelFlash hides the label, instead of flashing it, while the waiting view
			// is open.
			alertLabel[(int)AlertType.speedlimit].gameObject.SetActive(true);
		}
		else
		{
			// PlayerTrainManager shows panel 5 again when an item is in range, and keeps it hidden
			// while the waiting view is open.
			text_parent[(int)AlertType.upcoming_speedlimit_dist].SetActive(false);
		}
	}
}
