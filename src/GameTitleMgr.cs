/*
 * Sets the attached UI Text to the game title at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTitleMgr : MonoBehaviour
{
	private void Start()
	{
		GetComponent<Text>().text = "TRAIN SIMULATOR";
	}

	private void Update()
	{
	}
}
