/*
 * Publishes this object's AudioSources and the saved "engineV" preference as statics.
 * volumeControl sets engineVol to 0.05 for argument 0 and to 0.3 for any other value, and Start
 * calls it with 1.
 */
using UnityEngine;

public class UISoundManager : MonoBehaviour {

	public static float engineVol;
	public static AudioSource[] AS = new AudioSource[6];
	public static GameObject SoundObject;
	public static float volumeFactor;


	private int ev=5;

	// Use this for initialization
	void Start () {
		SoundObject = gameObject;
		AS = SoundObject.GetComponents<AudioSource>();
		ev = PlayerPrefs.GetInt("engineV");
		volumeFactor = ev;
		volumeControl(1);
	}

	public static void volumeControl(int a){
		if(a==0){
			engineVol=0.05f;
		}else{
			engineVol=0.3f;
		}
	}
}
