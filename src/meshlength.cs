using UnityEngine;

public class meshlength : MonoBehaviour {
	public float mylength=0;
	

	// Use this for initialization
	void Start () {
		Bounds x =  renderer.bounds;
		mylength = x.size.x;
	}
}
