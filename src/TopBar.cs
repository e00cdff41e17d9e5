/*
 * The menu screens' top bar. Menus show or hide it and wire their back handler to the back button
 * object's Button.
 */
using UnityEngine;

public class TopBar : MonoBehaviour
{
	public GameObject back;
}
