/*
 * Static level, sublevel and scene references shared across scripts, plus a start button; Start is
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu : MonoBehaviour {


	public static int level;
	public static int sublevel;
	public static GameObject MenuObjects;
	public static GameObject MenuScene;
	public Button startButton;
	

void Start(){

}

}
