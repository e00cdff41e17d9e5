/*
 * Two seconds after start, hands every renderer under train to the shared CreateShadow instance,
 * replacing any set registered before.
 */
using UnityEngine;
using System.Collections;

public class InitShadow : MonoBehaviour {
	public GameObject train;
	// Use this for initialization
	void Start () {
	
		StartCoroutine(RegisterShadow());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator RegisterShadow()
	{
		yield return new WaitForSeconds(2.0F);
		CreateShadow.Instance.RegisterShadow(train.transform.GetComponentsInChildren<Renderer>(), true);
	}
}
