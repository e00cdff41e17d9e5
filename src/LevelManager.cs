/*
 * Holds an inspector-assigned array of sublevel GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

    public GameObject[] sublevels;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
