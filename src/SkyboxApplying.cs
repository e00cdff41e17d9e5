/*
 * Each frame places this object at the camera's x and z at a fixed height of 97, after Start finds
 * the camera by name.
 */
using UnityEngine;

public class SkyboxApplying : MonoBehaviour {
	GameObject mycam;
	// Use this for initialization
	void Start () {
		mycam=GameObject.Find("Main Camera(Clone)");

	}
	
	// Update is called once per frame
	void Update () {
		transform.position=new Vector3(mycam.transform.position.x,97,mycam.transform.position.z);
	}
}
