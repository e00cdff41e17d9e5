/*
 * Builds the persistent game-data object for the menu scene. It also caches the UI manager, tier
 * data, temporary train manager and base data in static fields for other scripts. Any GameData
 * object left from an earlier scene is destroyed first, so only one persists, and the UI manager
 * is initialised before tier data.
 */
using UnityEngine;

public class MenuITS : MonoBehaviour {
	public static BaseData baseData;
	public static GameObject GameData;
	public static TierData tierData;
	public static TrainManagerTemp trainmanagerTemp;
	public static UIManager uiManager;
	
	void Start(){
		if(GameObject.Find ("GameData")!=null){
			Destroy (GameObject.Find ("GameData"));
		}
		GameData = new GameObject();
		GameData.name = "GameData";
		GameData.AddComponent<global::GameData>();
		Game.gameData = GameData.GetComponent<GameData>();
		DontDestroyOnLoad (GameData);	
		uiManager = GameObject.Find ("UIManager").GetComponent<UIManager>();
		uiManager.Init ();
		
		trainmanagerTemp = GameObject.Find ("TrainManagerTemp").GetComponent<TrainManagerTemp>();
		tierData = GameObject.Find("TierData").GetComponent<TierData>();
		tierData.Init ();
		baseData = GameObject.Find ("BaseData").GetComponent<BaseData>();
	}
	
}
