/*
 * The options screen, drawn by UIManager, which also takes its options button from menus. Only the
 * members other scripts use are declared so far; the behaviour is not written yet.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public GameObject[] menus;

	public void DrawScreen()
	{
	}
}
