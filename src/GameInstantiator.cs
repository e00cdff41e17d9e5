/*
 * Builds the gameplay scene over several frames. It mutes audio, puts the menu loading screen
 * under the canvas, and creates the GameScene root that most created objects are parented to. It
 * then fills Game's static references for TierData, TrackSet, InputController, MessagingSystem,
 * the preview camera, CrashManager and WeatherInitialiser. It also loads the weather, UI sound,
 * camera and sky prefabs from the Resources folder named Asset plus Menu.level. Terrain detail
 * follows advanced0, static-tagged objects are batched one per frame, and yields plus GC.Collect
 * calls spread the load.
 */
using UnityEngine;
using System;
using System.Collections;

public class Gameinstantiator : MonoBehaviour
{
	private GameObject clone_low_datail;

	private GameObject medium_terrain;

	private IEnumerator Start()
	{
		clone_low_datail = GameObject.Find("cloning_lowdetail");
		medium_terrain = GameObject.Find("medium_terrain");
		AudioListener.volume = 0f;
		Game.loadingScreenMenu.transform.parent = GameObject.Find("Canvas").transform;
		Game.loadingScreenMenu.transform.localScale = new Vector3(1f, 1f, 1f);
		Game.loadingScreenMenu.transform.localPosition = new Vector3(5f, 0f, 0f);
		Game.GameScene = new GameObject();
		Game.GameScene.name = "GameScene";
		Game.GameScene.transform.position = Vector3.zero;
		Game.GameScene.transform.eulerAngles = Vector3.zero;
		yield return null;
		GameObject tierDataObject = new GameObject();
		tierDataObject.name = "TierData";
		tierDataObject.transform.parent = Game.GameScene.transform;
		tierDataObject.AddComponent<TierData>();
		Game.tierData = tierDataObject.GetComponent<TierData>();
		Game.trackSetData = GameObject.Find("TrackSet").GetComponent<TrackSetData>();
		Game.trackSet = GameObject.Find("TrackSet").GetComponent<TrackSet>();
		// When advanced0 is 0 the medium terrain is hidden, and when it is 2 every high-detail
		// terrain is added, one per frame. Any other value leaves the scene terrain unchanged.
		if (PlayerPrefs.GetInt("advanced0") == 0)
		{
			medium_terrain.SetActive(false);
		}
		if (PlayerPrefs.GetInt("advanced0") == 2)
		{
			for (int x = 0; x < Game.trackSet.high_terrains.Length; x++)
			{
				UnityEngine.Object.Instantiate(Game.trackSet.high_terrains[x]);
				yield return null;
			}
		}
		GameObject[] staticObjects = GameObject.FindGameObjectsWithTag("static");
		for (int i = 0; i < staticObjects.Length; i++)
		{
			staticObjects[i].isStatic = true;
			StaticBatchingUtility.Combine(staticObjects[i]);
			yield return null;
		}
		GameObject inputControllerObject = UnityEngine.Object.Instantiate(Resources.Load("InputController")) as GameObject;
		Game.inputController = inputControllerObject.GetComponent<InputController>();
		Game.inputController.transform.parent = Game.GameScene.transform;
		// Zero scale collapses the controller object and its children to no size.
		inputControllerObject.transform.localScale = Vector3.zero;
		GC.Collect();
		yield return null;
		// MessagingSystem comes as a child of the InputController prefab and is moved under
		// GameScene.
		GameObject messagingSystemObject = inputControllerObject.transform.FindChild("MessagingSystem").gameObject;
		Game.messagingSystem = messagingSystemObject.GetComponent<MessagingSystem>();
		Game.messagingSystem.transform.parent = Game.GameScene.transform;
		GC.Collect();
		yield return null;
		Game.RenderTrainCam = UnityEngine.Object.Instantiate(Resources.Load("RenderTrainCam")) as GameObject;
		Game.RenderCamTarget = Game.RenderTrainCam.transform.FindChild("RenderCamTarget").gameObject;
		Game.RenderCamText = Game.RenderTrainCam.transform.FindChild("renderTop").transform.FindChild("RenderCamText").gameObject.GetComponent<TextMesh>();
		Game.RenderTrainCam.transform.parent = Game.GameScene.transform;
		// Moved under GameScene, so the target no longer moves with the camera's transform.
		Game.RenderCamTarget.transform.parent = Game.GameScene.transform;
		GC.Collect();
		yield return null;
		GameObject gameScript = UnityEngine.Object.Instantiate(Resources.Load("GameScript")) as GameObject;
		gameScript.transform.parent = Game.GameScene.transform;
		yield return null;
		Game.crashManager = GameObject.Find("CrashManager").GetComponent<CrashManager>();
		GameObject weatherInitialiserObject = UnityEngine.Object.Instantiate(Resources.Load("Asset" + Menu.level + "/WeatherInitialiser")) as GameObject;
		weatherInitialiserObject.transform.parent = Game.GameScene.transform;
		Game.weatherInitialiser = weatherInitialiserObject.GetComponent<WeatherInitialiser>();
		GameObject uiSoundObject = UnityEngine.Object.Instantiate(Resources.Load("Asset" + Menu.level + "/UISoundObject")) as GameObject;
		// The UI sound object and the main camera stay at the scene root, unlike the sky.
		GameObject mainCamera = UnityEngine.Object.Instantiate(Resources.Load("Asset" + Menu.level + "/Main Camera")) as GameObject;
		GameObject mainSky = UnityEngine.Object.Instantiate(Resources.Load("Asset" + Menu.level + "/Sky")) as GameObject;
		mainSky.transform.parent = Game.GameScene.transform;
		yield return new WaitForSeconds(1f);
		GC.Collect();
		yield return null;
	}
}
