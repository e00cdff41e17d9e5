/*
 * Keeps an object midway between two references and faces it from reference[0] to reference[1].
 * Start waits three frames, then marks the object as AI when reference[1] has a
 * CompartmentController and the train controller reached through reference[0] is not the player's.
 * An AI object follows only while its AITrainManager's soundActive is true. Otherwise it is moved
 * once to (1000,1000,1000), and isParked stops that move from repeating every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PhysicalPosition : MonoBehaviour {

	public GameObject[] reference = new GameObject[2];
	public bool isAI = false;
	bool isParked = false;
	AITrainManager aitrainmanager;

	void LateUpdate () {
		if (isAI) {
			// Resetting isParked lets the object park again the next time sound goes inactive.
			if (aitrainmanager.soundActive) {
				isParked = false;
				Vector3 diffvector = reference [1].transform.position - reference [0].transform.position;
				transform.rotation = Quaternion.LookRotation (diffvector.normalized);
				transform.position = (reference [0].transform.position + reference [1].transform.position) / 2;
			} else {
				if (!isParked) {
					isParked = true;
					transform.position = new Vector3 (1000, 1000, 1000);
				}
			}
		} else {
				Vector3 diffvector = reference [1].transform.position - reference [0].transform.position;
				transform.rotation = Quaternion.LookRotation (diffvector.normalized);
				transform.position = (reference [0].transform.position + reference [1].transform.position) / 2;
		}
	}

	IEnumerator Start () {
		// Until these three frames pass, isAI is false and the object follows its references like
		// a non-AI one.
		yield return null;
		yield return null;
		yield return null;
		if (reference [1].GetComponent<CompartmentController> () != null) {
			if(!reference[0].GetComponent<TrackItem>().getTrainController().isPlayer){
				isAI = true;
				aitrainmanager = reference[0].GetComponent<TrackItem>().getTrainController().GetComponent<AITrainManager>();
			}
		}
	}
	
	
	void Update(){
		if (isAI) {
			// Parks in Update as well as LateUpdate, so the first check to see sound off moves the
			// object.
			if (!aitrainmanager.soundActive) {
				if (!isParked) {
					isParked = true;
					transform.position = new Vector3 (1000, 1000, 1000);
				}
			} 
		}
	}
	
}
