/*
 * Exposes public references to a select GameObject and a bottomBarText UI Text, and has no logic
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomBar : MonoBehaviour
{
    public GameObject select;
    public Text bottomBarText;
}
