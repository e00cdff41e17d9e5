/*
 * Holds an id, a list of trainIDs and a category for the GameObject it is attached to.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetInfo : MonoBehaviour
{
	public int id;
	public List<int> trainIDs = new List<int>();
	public category myCategory;
}
