/*
 * Holds engine and compartment prefabs and returns those whose TrainData tier equals the requested
 * tier. Each getter builds a new list on every call, keeps the original order, and returns an
 * empty list when nothing matches; every listed prefab must carry TrainData.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainManagerTemp : MonoBehaviour
{
    public List<GameObject> EngineList;

    public List<GameObject> CompartmentList;

    public List<GameObject> GetCompartments(int tier)
    {
        List<GameObject> temp = new List<GameObject>();
        for (int i = 0; i < CompartmentList.Count; i++)
        {
            if (CompartmentList[i].GetComponent<TrainData>().tier == tier)
            {
                temp.Add(CompartmentList[i]);
            }
        }
        return temp;
    }
    public List<GameObject> GetEngines(int tier)
    {
        List<GameObject> temp = new List<GameObject>();
        for (int i = 0; i < EngineList.Count; i++)
        {
            if (EngineList[i].GetComponent<TrainData>().tier == tier)
            {
                temp.Add(EngineList[i]);
            }
        }
        return temp;
    }
}
