/*
 * The in-game alert panel: distance, speed and limit readouts with their labels and units, the
 * signal light and its display, and the parents that group the readouts. It comes as a child of
 * the InputController prefab. Not the same as MessageSystem, the message board. Only the members
 * other scripts use are declared so far; the behaviour is not written yet.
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

	public void init()
	{
	}

	public void PathFound(bool ss)
	{
	}
}
