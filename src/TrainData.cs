/*
 * Menu data on an engine or car prefab: its preview image, display name, id, tier, and whether it
 * is locked and downloaded. The selection menus read it; TrainManagerTemp filters prefabs by tier.
 */
using UnityEngine;

public class TrainData : MonoBehaviour
{
	public Sprite TrainImage;

	public bool isLocked;

	public bool isDownloaded;

	public string nameValue;

	public int id;

	public int tier;
}
