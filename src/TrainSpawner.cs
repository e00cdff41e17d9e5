using UnityEngine;

public class TrainSpawner : MonoBehaviour {
	public GameObject[] indian_train_engines;
	public GameObject[] indian_train_compart;
	public GameObject[] indian_last_compart;

	public GameObject[] 	Engine;		// define game object array
	public	GameObject		Compartment;	// define a single game object


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
