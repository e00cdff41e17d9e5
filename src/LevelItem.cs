/*
 * Per-level settings: station indices, tier, and the weather and time-of-day codes listed below.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {

    public int[] stations;
    public int tier;
    //0 - clear
    //1 & 2 - light
    //3 - medium
    //4 - heavy
    public int weather;

    //0 - 9am
    //1 - 12pm
    //2 - 3pm
    //3 - 6pm
    //4 - 9pm
    public int time;

}
