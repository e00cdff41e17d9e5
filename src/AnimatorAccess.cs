/*
 * Caches the Animator in Start and, when number key 0, 1, 2 or 3 is released, sets its integer
 * parameter animint to that number; initpos keeps the starting world position.
 */
using UnityEngine;

public class AnimatorAccess : MonoBehaviour {

	Animator myanimator;

	public Vector3 initpos; 

	// Use this for initialization
	void Start () 
	{
		myanimator = GetComponent<Animator>();

		initpos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Because of the else-if chain, only one key is applied per frame, with the lowest digit
		// taking priority when several keys are released together.
		if(Input.GetKeyUp(KeyCode.Alpha0))
		{
			myanimator.SetInteger("animint", 0);
		}
		else if(Input.GetKeyUp(KeyCode.Alpha1))
		{
			myanimator.SetInteger("animint", 1);
		}
		else if(Input.GetKeyUp(KeyCode.Alpha2))
		{
			myanimator.SetInteger("animint", 2);
		}
		else if(Input.GetKeyUp(KeyCode.Alpha3))
		{
			myanimator.SetInteger("animint", 3);
		}
	}
}
