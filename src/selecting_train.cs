/*
 * Builds a train on one Curvy spline from prefabs held by the scene's TrainSpawner.
 * selecting_engine places the engine, and each selecting_compartment call appends one carriage
 * behind the last, up to seven. Every vehicle gets a PhysicalPosition whose two references are
 * spline walker markers at its front and rear. Each carriage reuses the rear marker of the vehicle
 * ahead as its own front, so neighbours share a coupling point. Rear distances are kept in
 * Taking_position, and all vehicles live in static fields shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class selecting_train : MonoBehaviour {


    private TrainSpawner mytrainenginespawner;
    /// <summary>
    /// Carriages in the order they were added; slot clicking_count is filled next.
    /// </summary>
    public static GameObject[] Compartment_model = new GameObject[7];
    public static GameObject Engine_model;
    private CurvySpline mycurvyspline;
    /// <summary>
    /// Rear spline marker of each carriage, indexed the same way as Compartment_model.
    /// </summary>
    public static GameObject[] Compartment_point1 = new GameObject[7];
    public static GameObject Engine_point;
    public static GameObject Compartment_point;
    /// <summary>
    /// Number of carriages added so far. It is only ever increased here, so once it reaches 7
    /// further selecting_compartment calls do nothing.
    /// </summary>
    public static int clicking_count = 0;
    /// <summary>
    /// Rear marker distance of each added carriage, in order; the last entry is where the next
    /// carriage's rear is measured from.
    /// </summary>
    public List<float> Taking_position = new List<float>();
	void Start () {
        // Both lookups need objects with exactly these names to exist at start; the selection
        // methods use only the cached components.
        mytrainenginespawner = GameObject.Find("TrainSpawner").GetComponent<TrainSpawner>();
        mycurvyspline = GameObject.Find("testingspline").GetComponent<CurvySpline>();
	}
    public void selecting_compartment(int compart)
    {   

        // Caps the train at seven carriages, the size of the static arrays.
        if (clicking_count < 7)
        {
           
            // The first carriage couples to the engine, so Engine_model must already exist and
            // selecting_engine has to run before this.
            if (clicking_count == 0)
            {
                Compartment_model[clicking_count] = (GameObject)Instantiate(mytrainenginespawner.indian_train_compart[compart]);
                // Wheels sit at 10% and 90% of the length: a 15-unit carriage gets 1.5 and 13.5,
                // with offset 1.5.
                Compartment_model[clicking_count].GetComponent<TrainLength>().wheel_pos1 = Compartment_model[clicking_count].GetComponent<TrainLength>().length * 0.1f;
                Compartment_model[clicking_count].GetComponent<TrainLength>().wheel_pos2 = Compartment_model[clicking_count].GetComponent<TrainLength>().length * 0.9f;
                Compartment_model[clicking_count].GetComponent<TrainLength>().offset = Compartment_model[clicking_count].GetComponent<TrainLength>().wheel_pos1;
                Compartment_point1[clicking_count] = (GameObject)Instantiate(mytrainenginespawner.Engine[0]);
                Compartment_point1[clicking_count].GetComponent<SplineWalkerDistance>().Spline = mycurvyspline;
                Compartment_model[clicking_count].AddComponent<PhysicalPosition>();
                // The front reference is the engine's rear marker object itself, so both vehicles
                // follow the same point.
                Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[0] = Engine_model.GetComponent<PhysicalPosition>().reference[1];
                Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[1] = Compartment_point1[clicking_count];
                // The rear marker sits one carriage length beyond the engine's rear: an engine
                // rear at 25 and a length of 15 give 40, which becomes Taking_position[0].
                Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance + Compartment_model[clicking_count].GetComponent<TrainLength>().length;
                Taking_position.Add(Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance);
                Debug.Log("list" + Taking_position[0]);
            }
            else if (clicking_count < 7)
            {
                Compartment_model[clicking_count] = (GameObject)Instantiate(mytrainenginespawner.indian_train_compart[compart]);
                Compartment_model[clicking_count].GetComponent<TrainLength>().wheel_pos1 = Compartment_model[clicking_count].GetComponent<TrainLength>().length * 0.1f;
                Compartment_model[clicking_count].GetComponent<TrainLength>().wheel_pos2 = Compartment_model[clicking_count].GetComponent<TrainLength>().length * 0.9f;
                Compartment_model[clicking_count].GetComponent<TrainLength>().offset = Compartment_model[clicking_count].GetComponent<TrainLength>().wheel_pos1;
                Compartment_point1[clicking_count] = (GameObject)Instantiate(mytrainenginespawner.Engine[0]);
                Compartment_point1[clicking_count].GetComponent<SplineWalkerDistance>().Spline = mycurvyspline;
                Compartment_model[clicking_count].AddComponent<PhysicalPosition>();
                // Couples to the previous carriage by sharing its rear marker object.
                Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[0] = Compartment_model[clicking_count-1].GetComponent<PhysicalPosition>().reference[1];
                Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[1] = Compartment_point1[clicking_count];
                // Continuing the example, a second 15-unit carriage puts its rear at 40 + 15 = 55.
                Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = Taking_position[Taking_position.Count - 1] + Compartment_model[clicking_count].GetComponent<TrainLength>().length;
                Taking_position.Add(Compartment_model[clicking_count].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance);
                Debug.Log("listttt" + Taking_position[Taking_position.Count-1]);
                Debug.Log("clicking" + clicking_count);
                
            }
            // Incremented only after a carriage is built, so the index used above is always the
            // slot just filled.
            clicking_count++;
        }

        
        



    }
    public void selecting_engine(int engine)
    {
        // Distance along the spline at which the engine's front marker starts.
        int start_distance = 5;
        // Engine[0] is instantiated only as a marker carrying a SplineWalkerDistance; the visible
        // engine comes from indian_train_engines.
        Engine_point = (GameObject)Instantiate(mytrainenginespawner.Engine[0]);
        Engine_point.GetComponent<SplineWalkerDistance>().Spline = mycurvyspline;
        Engine_model = (GameObject)Instantiate(mytrainenginespawner.indian_train_engines[engine]);
        Engine_model.GetComponent<TrainLength>().wheel_pos1 = Engine_model.GetComponent<TrainLength>().length * 0.1f;
        Engine_model.GetComponent<TrainLength>().wheel_pos2 = Engine_model.GetComponent<TrainLength>().length * 0.9f;
        Engine_model.GetComponent<TrainLength>().offset = Engine_model.GetComponent<TrainLength>().wheel_pos1;
        Debug.Log("Engine" + Engine_model.GetComponent<TrainLength>().length);
        Engine_model.AddComponent<PhysicalPosition>();
        Compartment_point = (GameObject)Instantiate(mytrainenginespawner.Engine[0]);
        Compartment_point.GetComponent<SplineWalkerDistance>().Spline = mycurvyspline;
        Engine_model.GetComponent<PhysicalPosition>().reference[0] = Engine_point;
        Engine_model.GetComponent<PhysicalPosition>().reference[1] = Compartment_point;
        Engine_model.GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance = start_distance;
        // The rear marker is one engine length further on: with start_distance 5 and a 20-unit
        // engine it starts at 25. The first carriage takes this marker as its front.
        Engine_model.GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance = start_distance + Engine_model.GetComponent<TrainLength>().length;
    }

    void Update () {
	
	}
}
