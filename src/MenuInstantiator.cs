/*
 * Caches the menu scene and main canvas. It then replaces any existing TrainManager with a fresh
 * one loaded from Resources and kept across scene loads. Its TrainManager and child TrainSpawner
 * are published through Game, and the MenuObjects reference is cached last.
 */
using UnityEngine;
public class MenuInstantiator : MonoBehaviour {
	
	public static void LoadMenu(){
		Menu.MenuObjects = GameObject.Find("MenuObjects");
	}
	
	void Start(){
		Menu.MenuScene   = GameObject.Find("MenuScene");
		Game.mainCanvas  = GameObject.Find ("mainCanvas");
		if(GameObject.Find("TrainManager")!=null){
			Destroy(GameObject.Find("TrainManager"));
		}
		GameObject trainManager = (GameObject)Instantiate (Resources.Load("TrainManager"));
		trainManager.name = "TrainManager";
		DontDestroyOnLoad(trainManager);
		Game.trainManager   = trainManager.GetComponent<TrainManager>();
		Game.trainSpawner   = trainManager.transform.FindChild ("TrainSpawner").GetComponent<TrainSpawner>();
		LoadMenu();
		

	}

}
