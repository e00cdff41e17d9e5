/*
 * Holds horn AudioSources set in the inspector; nothing here plays them.
 */
using UnityEngine;
using UnityEngine.UI;

public class HornManager : MonoBehaviour
{
	public AudioSource[] hornSounds;
}
