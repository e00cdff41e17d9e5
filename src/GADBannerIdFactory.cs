/*
 * Hands out increasing ids, 1 first, one for each read of nextId.
 */
using UnityEngine;

public class GADBannerIdFactory
{
	private static int _nextId;

	public static int nextId
	{
		get
		{
			_nextId++;
			return _nextId;
		}
	}
}
