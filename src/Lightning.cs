/*
 * Drives this object's Light as a lightning source with a small state machine in Update. While the
 * light is on it fades, then switches off. Between the flashes of one strike a cooldown runs.
 * Otherwise it waits for the scheduled strike time. Each strike draws a random flash count, one
 * shared flash length and a start time, and every flash plays a random thunder clip at the main
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lightning : MonoBehaviour {

	public List<AudioClip> LightningSounds;

	public float MinLightningTimeDistance = 5f;
	public float MaxLightningTimeDistance = 25f;
	private float lastTime;

	public float MinLightningFlashLength = 0.2f;
	public float MaxLightningFlashLength = 0.8f;
	private float CurrentFlashLength;

	public int MaxLightningFlashes = 2;

	public float MinFlashTimeDistance = 0.3f;
	public float MaxFlashTimeDistance = 0.6f;

	public float FlashStartIntensity = 1.5f;

	private float NextLightningTime;
	private int NextLightningFlashes;
	private float NextLightningLength;
	private float FlashCooldown;
	private float FlashIntensityStep;

	void Awake () {
		try {
			GenerateLightning ();
		} catch (System.Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	public void GenerateLightning(){
		// With the defaults, the next strike falls 5 to 25 seconds after now.
		NextLightningTime = Random.Range (MinLightningTimeDistance, MaxLightningTimeDistance) + Time.time;
		NextLightningLength = Random.Range (MinLightningFlashLength, MaxLightningFlashLength);
		// The integer Random.Range excludes its upper bound, so the +1 lets MaxLightningFlashes be
		// drawn: 1 or 2 by default.
		NextLightningFlashes = Random.Range (1, MaxLightningFlashes + 1);
	}

	// Use this for initialization
	void Start () {
		
	}

	private void StartLightning(){
		// This is a per-second step that brings intensity to zero at the end of the flash: 1.5
		// over 0.5 s gives 3 per second.
		FlashIntensityStep = FlashStartIntensity / NextLightningLength;
		GetComponent<Light> ().intensity = FlashStartIntensity;
		GetComponent<Light> ().enabled = true;

		if (LightningSounds != null && LightningSounds.Count > 0) {
			AudioSource.PlayClipAtPoint (LightningSounds [Random.Range (0, LightningSounds.Count)],
				Camera.main.transform.position);
		}
	}

	// Update is called once per frame
	void Update () {
		try {
			if (GetComponent<Light> ().enabled) {
				CurrentFlashLength += Time.deltaTime;
				if (CurrentFlashLength >= NextLightningLength) {
					CurrentFlashLength = 0;
					GetComponent<Light> ().enabled = false;
					// When the last flash of a strike ends, a new strike is scheduled; otherwise a
					// short gap precedes the next flash.
					NextLightningFlashes--;
					if (NextLightningFlashes == 0) {
						GenerateLightning ();			
					} else {
						FlashCooldown = Random.Range (MinFlashTimeDistance, MaxFlashTimeDistance);
					}
				} else {
					GetComponent<Light> ().intensity -= FlashIntensityStep * Time.deltaTime;
				}
			} else if (FlashCooldown > 0) {
				FlashCooldown -= Time.deltaTime;
				if (FlashCooldown <= 0) {
					StartLightning (); 
				}
			} else if (Time.time >= NextLightningTime) {
				StartLightning ();
			}
		} catch (System.Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}
}
