/*
 * Result of one asset bundle load that AssetsManager passes to its downloadResultEvent: the bundle
 * index, the loaded object, and whether the load succeeded.
 */
using UnityEngine;

public class DownloadResultData
{
	public int id;

	public GameObject asset;

	public bool success;
}
