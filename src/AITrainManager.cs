/*
 * Sits on an AI train's engine controller and records the engine and car ids the train was built
 * from. soundActive tells whether the train is being watched, which keeps its bodies placed on the
 * track. Only the members other scripts use are declared so far; the behaviour is not written yet.
 */
using UnityEngine;

public class AITrainManager : MonoBehaviour
{
	public int train_id;

	public int no_of_compartments;

	public int[] compartment_id;

	public bool soundActive;
}
