/*
 * Converts speed, throttle and braking, which other code sets, into pitch and volume for track,
 * engine and brake audio sources. It also plays horn clips from a HornManager child that Start
 * finds. While isMute is set, Update fades the track sounds out and holds source 6 at full volume.
 */
using UnityEngine;

public class TrainSoundManager : MonoBehaviour {

	public float speed=0f;
	public float throttle=0f;
	public float braking=0f;
	public bool isStation=false;
	public bool isMute=false;
	public AudioSource[] TrackSounds;
	public AudioSource engine;
	public AudioSource brake_sound;
	public HornManager hornManger;
	float[] min = {0.01f,0.01f,0.2f,0.35f,0.6f,0.6f}; //Mps to trigger each sound.
	float[] max = {0.3f,0.15f,0.4f,0.8f,0.9f,1f}; //Speed above which sound is muted
	float[] min_pitch = {0.38f,0.6f,0.8f,0.9f,0.6f,0.8f};
	float[] max_pitch = {1.45f,1.2f,1.15f,1.38f,1.4f,1.1f};
	float[] volume_map = {0.8f,0.6f,1f,1f,1f,1f};


	// Use this for initialization
	void Start () {
		hornManger = GetComponentInChildren<HornManager>();
	}
	public float getPercent(float value, float min, float max){
		return (value-min)/(max-min);
	}

	public float getValue(float percent, float min, float max){
		return min + percent * (max-min);
	}

	// Update is called once per frame
	void Update () {

		if(!isMute){

			for(int track = 0;track<4;track++){
				if(speed>min[track] && speed<max[track]){
					// Speed becomes a 0–1 fraction of the band and is then mapped onto the pitch
					// range. For track 0 at speed 0.155 the fraction is 0.5, so pitch is 0.915 and
					// volume is (1-|0.5/3-0.1|)*0.8 ≈ 0.75.
					TrackSounds[track].pitch = getValue(getPercent(speed,min[track],max[track]),min_pitch[track],max_pitch[track]);
					TrackSounds[track].volume = (1-Mathf.Abs(getPercent(speed,min[track],max[track])/3 - 0.1f))*volume_map[track];

				}else{
					// Outside its band, a track fades by a quarter of full volume per second.
					TrackSounds[track].volume-= Time.deltaTime/4;
				}
			}

			engine.volume = 0.1f + throttle/3;
			engine.pitch = 0.9f + throttle*0.05f;

			if(speed>0.01f){
				brake_sound.volume =  braking/40;
			}else{
				brake_sound.volume = 0;
			}

		}else{
			
			for(int track = 0;track<6;track++){
				// Muting fades about sixteen times faster than the band fade above. This branch
				// needs at least seven track sources.
				TrackSounds[track].volume-= Time.deltaTime*4;
				
			}

			TrackSounds[6].volume = 1;

		}

	}

	public void soundHorn(int _id=0){
		// The check keeps repeated calls from restarting a horn that is already playing.
		if(!hornManger.hornSounds[_id].isPlaying){
			hornManger.hornSounds[_id].Play();
		}
	}




}
