/*
 * Holds a two-entry integer speed-limit array set in the inspector; Start and Update do nothing.
 */
using UnityEngine;

public class SpeedLimitController : MonoBehaviour {
	public int[] speedlimit=new int[2];
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



}
