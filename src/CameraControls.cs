/*
 * Owns the main camera and moves it between the train's view anchors. Init must run first: it
 * finds the object named "player", takes its parent as the train root (child 0 is the engine) and
 * caches lights, cabin and weather effects in statics. NextCamera steps through the enabled view
 * indices and hands each one to CameraScripts. That method resets every camera controller, then
 * sets up one view and saves its number. Update does pinch zoom in the two cabin views and keeps
 * the signal view pinned to the nearest signal. StationCamera overrides all of this by setting
 * camnum to 9.
 */
using UnityEngine;
public class CameraControls : MonoBehaviour
{
	public Camera mainCamera;
	public GameObject[] CamposObjects;
	public bool[] isCameraEnabled;
	public GameObject otherTarget;
	public GameObject train_player;
	public static GameObject player_engine;
	public SignalAssign assign;
	public static TrackItem prev_signal;
	public static TrackItem current_signal;
	public int totalCams = 10;
	/// <summary>
	/// The index of the current view. It starts at -1, so the first NextCamera call lands on view 0
	/// if that view is enabled.
	/// </summary>
	public int CamCount = -1;
	public static GameObject headLight, cabin, cabinLight, ultralightBeam;
	public static Vector3 originalLightPos;
	public static Vector3 CabinLightPos;
	public static GameObject Rain;
	public static GameObject Storm;
	public GameObject[] rainChild;
	public GameObject[] stormChild;
	GameObject bar;
	public float perspectiveZoomSpeed = 0.3f;
	/// <summary>
	/// Set to 9 by StationCamera. Update uses it to stop signal tracking while the station view is
	/// active.
	/// </summary>
	public static int camnum;
	public int cabcount=-1;

	public int cablightcount=2;

	public int headlightcount=2;

	public int headcount=-1;
	/// <summary>
	/// The code before the switch puts the camera back to a neutral state. It detaches the camera,
	/// turns off all four controllers, sets default clip, field of view and far distance, moves the
	/// headlight to its outside-view position and hides the cabin. Only cases 0 and 1 undo that
	/// last part.
	/// </summary>
	public void CameraScripts (int camnumber)
	{	
		
		if (Game.inputController.headlightcheck) {
			ultralightBeam.SetActive (true);
		}
		
		
		CamCount = camnumber;
		mainCamera.transform.parent = null;
			mainCamera.GetComponent<SmoothFollow>().heightDamping = 2f;
			mainCamera.GetComponent<SmoothFollow > ().rotationDamping = 3f;
		
		mainCamera.GetComponent<SmoothFollow> ().enabled = false;
		mainCamera.GetComponent<SmoothLookAt> ().enabled = false;
		mainCamera.GetComponent<MouseOrbit> ().enabled = false;
		mainCamera.GetComponent<CamRotate> ().enabled = false;
		mainCamera.GetComponent<Camera> ().nearClipPlane = 0.07f;
		mainCamera.GetComponent<Camera> ().fieldOfView = 60f;
		mainCamera.GetComponent<Camera> ().far = 200;
		headLight.transform.localPosition = CabinLightPos;
		cabin.SetActive(false);
		if (train_player.transform.GetChild (0).name == "Train1_Engine_c(Clone)") {
			bar = train_player.transform.GetChild (0).gameObject.transform.FindChild ("glassbar").gameObject;
			bar.SetActive (true);
		}

		// Child 0 of the rain and storm effects is the default. Only the cabin views swap to child
		// 1 during weather 3 or 4.
		rainChild [0].SetActive (true);
		rainChild [1].SetActive (false);
		stormChild [0].SetActive (true);
		stormChild [1].SetActive (false);

		if (Game.gameData.weather == 3 || Game.gameData.weather == 4)
		{
			// In weather 3 or 4, view 7 is replaced by view 0 before the view is saved, so the
			// saved value is 0.
			if(camnumber==7)
			{
				CamCount=0;
				camnumber=0;
			}
		}

		// The sound started by view 7 is stopped on every switch and is only restarted if view 7
		// is chosen again.
		if (UISoundManager.AS [5].isPlaying) {
			UISoundManager.AS [5].Stop ();
		}
		PlayerPrefs.SetInt ("lastCameraAngle", camnumber);
		switch (camnumber) {
		case 0:


			ultralightBeam.SetActive (false);
			cabin.SetActive (true);
			headLight.transform.localPosition = originalLightPos;
			if (train_player.transform.GetChild (0).name == "Train1_Engine_c(Clone)") {
				bar.SetActive (false);
			}
			// The camera is parented to the pos0 child of campos0 and zeroed there, so CamRotate
			// later rotates it around that anchor.
			mainCamera.transform.parent = train_player.transform.GetChild (0).gameObject.transform.FindChild ("campos" + camnumber).gameObject.transform.FindChild ("pos" + camnumber);
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			mainCamera.GetComponent<Camera> ().fieldOfView = 50f;
			mainCamera.GetComponent<Camera> ().far = 230;
			mainCamera.transform.position = mainCamera.transform.parent.position;
			mainCamera.GetComponent<CamRotate> ().enabled = true;
			mainCamera.GetComponent<CamRotate> ().xMinLimit = 0;
			mainCamera.GetComponent<CamRotate> ().xMaxLimit = 20;
			mainCamera.GetComponent<CamRotate> ().yMinLimit = -5;
			mainCamera.GetComponent<CamRotate> ().yMaxLimit = 25;
			if (Game.gameData.weather == 3 || Game.gameData.weather == 4) {
				// A pitch range of 0 to 0 locks vertical look in the cabin during weather 3 or 4.
				mainCamera.GetComponent<CamRotate> ().yMinLimit = 0;
				mainCamera.GetComponent<CamRotate> ().yMaxLimit = 0;
				rainChild [0].SetActive (false);
				rainChild [1].SetActive (true);
				stormChild [0].SetActive (false);
				stormChild [1].SetActive (true);
			}
			break;
		case 1:

			ultralightBeam.SetActive (false);
			cabin.SetActive (true);
			headLight.transform.localPosition = originalLightPos;
			if (train_player.transform.GetChild (0).name == "Train1_Engine_c(Clone)") {
				bar.SetActive (false);
			}
			mainCamera.transform.parent = train_player.transform.GetChild (0).gameObject.transform.FindChild ("campos" + camnumber).transform;
			mainCamera.transform.position = mainCamera.transform.parent.position;
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			if (Game.gameData.weather == 3 || Game.gameData.weather == 4) {
				rainChild [0].SetActive (false);
				rainChild [1].SetActive (true);
				stormChild [0].SetActive (false);
				stormChild [1].SetActive (true);
			}
			break;
		case 2:
			ultralightBeam.SetActive (false);
			mainCamera.GetComponent<SmoothFollow> ().enabled = true;
			mainCamera.GetComponent<SmoothFollow> ().target = train_player.transform.GetChild (0).gameObject.transform.FindChild ("campos" + camnumber).transform;
			mainCamera.GetComponent<SmoothFollow> ().distance = 0.1f;
			mainCamera.GetComponent<SmoothFollow> ().height = 0;
			break;
		case 3:
			GameObject compart = null;
			mainCamera.GetComponent<SmoothFollow> ().enabled = true;
			// rev_value chooses which car carries the campos3 anchor: 1 is the passenger
			// compartment and 2 is the goods end car.
			if (Game.rev_value == 1) {
						Transform tmpCompart=	train_player.transform.FindChild("Compartment_passenger01_c(Clone)");
						if(tmpCompart!=null){
							Transform tmpCampos=tmpCompart.FindChild("campos" + camnumber);
							if(tmpCampos!=null){
								compart=tmpCampos.gameObject;
							}else{
								Debug.LogError("no passenger found ....camnumber"+camnumber);
							}
						}else{
							Debug.LogError("Compartment_passenger01_c(Clone) NO found!!!");
						}
				
			} else if (Game.rev_value == 2) {
				compart = train_player.transform.FindChild ("TrainGoods-End_c(Clone)").transform.FindChild ("campos" + camnumber).gameObject;
			}
			mainCamera.GetComponent<SmoothFollow> ().target = compart.transform;
			mainCamera.GetComponent<SmoothFollow> ().distance = 0.1f;
			mainCamera.GetComponent<SmoothFollow> ().height = 0;
			break;
		case 4:
						// Resetting assign makes SignalCamera, which is called from Update while
						// CamCount is 4, attach to the train's upcoming signal on the next frame.
						assign = SignalAssign.NoSignalAssigned;
			
						mainCamera.GetComponent<SmoothLookAt> ().target = player_engine.transform;
						mainCamera.GetComponent<SmoothLookAt> ().enabled = true;
						break;
		case 5:
			
						mainCamera.GetComponent<SmoothFollow> ().enabled = true;
						mainCamera.GetComponent<SmoothFollow> ().target = train_player.transform.GetChild (0).gameObject.transform.FindChild ("campos" + camnumber).transform;
						mainCamera.GetComponent<SmoothFollow> ().distance = 5;
						mainCamera.GetComponent<SmoothFollow> ().height = 0.4f;
						break;
		case 6:
						mainCamera.GetComponent<MouseOrbit> ().enabled = true;
						mainCamera.GetComponent<MouseOrbit> ().Target = train_player.transform.GetChild (0).gameObject.transform.FindChild ("campos" + camnumber).transform;
						mainCamera.GetComponent<MouseOrbit> ().Distance = 10;
						mainCamera.GetComponent<MouseOrbit> ().yMinLimit = 10;
						mainCamera.GetComponent<MouseOrbit> ().yMaxLimit = 360;
						mainCamera.GetComponent<MouseOrbit> ().xMinLimit = -360;
						mainCamera.GetComponent<MouseOrbit> ().xMaxLimit = 360;
						break;
		case 7:
					int middle=PlayerTrainManager.middle_compartment;
					mainCamera.GetComponent<SmoothFollow> ().enabled = true;
					// Cars are reached at child index middle_compartment*2. For example, a value
					// of 2 gives child 4.
					mainCamera.GetComponent<SmoothFollow> ().target = train_player.transform.GetChild(middle*2).transform.FindChild("campos"+ camnumber).gameObject.transform;
					// The anchor is reset each time to sit at its car's origin facing backward.
					// With height 50 this gives a high overhead view.
					train_player.transform.GetChild(middle*2).transform.FindChild("campos" + camnumber).gameObject.transform.localPosition = Vector3.zero;
					train_player.transform.GetChild(middle*2).transform.FindChild("campos" + camnumber).gameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
					mainCamera.GetComponent<SmoothFollow> ().distance = 1;
					
					mainCamera.GetComponent<SmoothFollow> ().height = 50;
					if (!UISoundManager.AS [5].isPlaying) {
						UISoundManager.AS [5].Play ();
					}
						break;
		case 8:
			
						mainCamera.GetComponent<SmoothFollow> ().enabled = true;
			
						mainCamera.GetComponent<SmoothFollow> ().target = otherTarget.transform;
						mainCamera.GetComponent<SmoothFollow> ().distance = 0.01f;
						mainCamera.GetComponent<SmoothFollow> ().height = 0;
						break;
		case 9:
						mainCamera.GetComponent<MouseOrbit> ().enabled = true;
						// Orbits the campos3 anchor found under the parent of
						// PlayerTrainManager.last.
						mainCamera.GetComponent<MouseOrbit>().Target=(PlayerTrainManager.last.transform.parent).transform.FindChild("campos3");
						mainCamera.GetComponent<MouseOrbit> ().Distance = 20;
						mainCamera.GetComponent<MouseOrbit> ().yMinLimit = 0;
						mainCamera.GetComponent<MouseOrbit> ().yMaxLimit = 90;
						break;
		}
	}
	
	public void Init ()
	{
		rainChild = new GameObject[2];
		stormChild = new GameObject[2];
		// Everything below depends on an active object named "player" whose parent is the train
		// root.
		train_player = GameObject.Find ("player").transform.parent.gameObject;
		player_engine = GameObject.Find ("player");
			
		cabinLight = train_player.transform.GetChild(0).gameObject.transform.FindChild("cabinlight").gameObject;
		headLight = train_player.transform.GetChild(0).gameObject.transform.FindChild("headlight").gameObject;
		ultralightBeam=train_player.transform.GetChild(0).gameObject.transform.FindChild("UltralightBeam").gameObject;
		mainCamera = Camera.main;
		Rain = GameObject.Find ("Rain");
		Storm = GameObject.Find ("Storm");
		// Caches the FX_Rain0/1 and FX_Storm0/1 children before their parents are switched off.
		// CameraScripts toggles these children by index.
		for (int i=0; i<2; i++) {
			rainChild [i] = Rain.transform.FindChild ("FX_Rain" + i).gameObject;
			stormChild [i] = Storm.transform.FindChild ("FX_Storm" + i).gameObject;

		}
			Game.weatherInitialiser. Rain=Rain;
			Game.weatherInitialiser. Storm=Storm;
		Rain.SetActive (false);
		Storm.SetActive (false);

		originalLightPos = headLight.transform.localPosition;
		CabinLightPos = train_player.transform.GetChild(0).gameObject.transform.FindChild ("outviewlight").gameObject.transform.localPosition;
		cabin = train_player.transform.GetChild(0).gameObject.transform.FindChild ("TrainCabin").gameObject;
		headLight.SetActive(false);
		cabinLight.SetActive(false);
		totalCams = 10;
		CamposObjects = new GameObject[totalCams];
		isCameraEnabled = new bool[totalCams];
		
		// Fills isCameraEnabled from the camera0 to camera8 PlayerPrefs keys (1 means enabled).
		// Each pass also turns on slot 9, or, if slot 8 is set, turns on 8 or 9 at random, because
		// Random.Range(8, 10) on ints returns 8 or 9.
		for (int i=0; i<totalCams-1; i++) {
			if (PlayerPrefs.GetInt ("camera" + i) == 1) {
				isCameraEnabled [i] = true;
			} else {
				isCameraEnabled [i] = false;
			}
			
			
			if (isCameraEnabled [totalCams - 2]) {
				isCameraEnabled [Random.Range (totalCams - 2, totalCams)] = true;
			
			} else {
				isCameraEnabled [totalCams - 1] = true;
				
			}
		}
			// Time value 4 starts with both lights off, and any other value starts with them on.
			// The two button functions then apply these flags.
			if(Game.gameData.time==4){
		Game.inputController.headlightcheck=false;
		Game.inputController.cablightcheck=false;
		}else{
		Game.inputController.headlightcheck=true;
		Game.inputController.cablightcheck=true;
			}
		Game.inputController.CabinlLightBtnFunc ();
		Game.inputController.HeadLightBtnFunc ();
		otherTarget = CamposObjects [0];
	}
	
	/// <summary>
	/// Walks forward from CamCount and wraps to 0 once the index reaches 8, so only views 0 to 7
	/// can be reached. It stops at the first enabled index that differs from the one it started on.
	/// For example, starting at 6 with only 0 and 6 enabled, it checks 7, wraps and picks 0. After
	/// one lap with no other enabled index it stays on the view it started on.
	/// </summary>
	public void NextCamera ()
	{
		int index = CamCount;
		int new_camera_index = CamCount;
		int steps = 0;
		while (new_camera_index == CamCount && steps++ < totalCams-2) {
			index++;
			if (index >= totalCams-2) {
				index = 0;
			}
			if (isCameraEnabled [index] == true) {
				CamCount = index;
			}
			
		}
			
		CameraScripts (CamCount);
			
	}
	
	void pinchZoom ()
	{
		Touch touchZero = Input.GetTouch (0);
		Touch touchOne = Input.GetTouch (1);
		// Compares the finger gap on the previous frame with the gap now. For example, a gap that
		// grows from 200 to 300 gives -100, and times 0.3 that lowers the field of view by 30,
		// which zooms in.
		Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		Vector2 offset = touchZeroPrevPos - touchOnePrevPos;
		float prevTouchDeltaMag = offset.magnitude;
		offset = touchZero.position - touchOne.position;
		float touchDeltaMag = offset.magnitude;
		float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
		mainCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
		
		// The zoom ranges depend on the view: view 0 stays between 15 and 50 degrees, and view 1
		// between 30 and 60.
		if (CamCount == 0) {
			if (mainCamera.fieldOfView > 50f) {
				mainCamera.fieldOfView = 50f;
			}
			if (mainCamera.fieldOfView < 15f) {
				mainCamera.fieldOfView = 15f;
			}
		}
		if (CamCount == 1) {
			if (mainCamera.fieldOfView > 60f) {
				mainCamera.fieldOfView = 60f;
			}
			if (mainCamera.fieldOfView < 30f) {
				mainCamera.fieldOfView = 30f;
			}
		}
		
	
	}

	/// <summary>
	/// Works as a three-state machine over the train's signal slot of track_item. NoSignalAssigned
	/// attaches to that signal. SignalAssigned watches for the slot to hold a new signal.
	/// NextSignalFound keeps the camera on whichever signal is closer to the train.
	/// </summary>
	public void SignalCamera ()
	{
		if (assign == SignalAssign.NoSignalAssigned && player_engine.GetComponent<TrainController> ().is_item_exist [(int)TrackItemType.Signal]) {
			if (player_engine.GetComponent<TrainController> ().track_item [(int)TrackItemType.Signal] != null) {
				prev_signal = player_engine.GetComponent<TrainController> ().track_item [(int)TrackItemType.Signal];
				current_signal = player_engine.GetComponent<TrainController> ().track_item [(int)TrackItemType.Signal];
				mainCamera.transform.parent = current_signal.transform.FindChild ("campos" + CamCount).transform;
				mainCamera.transform.position = mainCamera.transform.parent.position;
				assign = SignalAssign.SignalAssigned;
		
			}
		}
		
		if(assign==SignalAssign.SignalAssigned && player_engine.GetComponent<TrainController>().is_item_exist[(int)TrackItemType.Signal] && (prev_signal!=player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal])) {
				current_signal=player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal];
				assign=SignalAssign.NextSignalFound; 

		}
		if(assign==SignalAssign.NextSignalFound)
		{
			// The camera stays on the old signal while the train is nearer to it. For example,
			// with the train at 100, the old signal at 90 and the new one at 200, 10 is less than
			// 100, so it stays. When the train gets nearer the new signal, that signal becomes the
			// old one.
			if(Mathf.Abs(player_engine.GetComponent<TrainController>().current_position -prev_signal.track_position)< Mathf.Abs(player_engine.GetComponent<TrainController>().current_position -current_signal.track_position))
			{
				
				mainCamera.transform.parent = prev_signal.transform.FindChild ("campos" + CamCount).transform;
				mainCamera.transform.position = mainCamera.transform.parent.position;
			}else{
				
			
				prev_signal=current_signal;
				mainCamera.transform.parent = current_signal.transform.FindChild ("campos" + CamCount).transform;
				mainCamera.transform.position = mainCamera.transform.parent.position;
				assign=SignalAssign.SignalAssigned;
			}
				
		}
	}
	/// <summary>
	/// Chooses the left or right station anchor on the engine from the platform side. It then
	/// orbits the camera around the middle car's campos7 anchor, at distance 15, with no limit on
	/// horizontal angle.
	/// </summary>
	public void StationCamera(TrackItem cameraStation){


		camnum = 9;
		train_player = GameObject.Find ("player").transform.parent.gameObject;
		mainCamera = Camera.main;
		mainCamera.GetComponent<SmoothFollow> ().enabled = false;
		mainCamera.GetComponent<SmoothLookAt> ().enabled = false;
		mainCamera.GetComponent<MouseOrbit> ().enabled = false;
		mainCamera.GetComponent<CamRotate> ().enabled = false;
		if (cameraStation.gameObject.GetComponent<StationController> ().platformPosition == PlatFormPosition.right) {
			mainCamera.transform.parent = train_player.transform.GetChild (0).gameObject.transform.FindChild ("Right_campos");
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			mainCamera.transform.position = mainCamera.transform.parent.position;
		} 
		if (cameraStation.gameObject.GetComponent<StationController> ().platformPosition == PlatFormPosition.left) {
			mainCamera.transform.parent = train_player.transform.GetChild (0).gameObject.transform.FindChild ("Left_campos");
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			mainCamera.transform.position = mainCamera.transform.parent.position;
		} 
		mainCamera.GetComponent<MouseOrbit> ().enabled = true;
		mainCamera.GetComponent<MouseOrbit> ().Target = train_player.transform.GetChild(PlayerTrainManager.middle_compartment*2)  .transform.FindChild("campos7").gameObject.transform;
		mainCamera.GetComponent<MouseOrbit> ().Distance = 15;
		mainCamera.GetComponent<MouseOrbit> ().yMinLimit = 1;
		mainCamera.GetComponent<MouseOrbit> ().yMaxLimit = 360;
		mainCamera.GetComponent<MouseOrbit> ().xMinLimit = -360;
		mainCamera.GetComponent<MouseOrbit> ().xMaxLimit = 360;

	}
	


	void Update ()
	{
		
		// Pinch zoom needs exactly two touches and only runs in the cabin views.
		if (Input.touchCount == 2) {
			
			if (CamCount == 0 || CamCount == 1) {
				
				pinchZoom ();
			}
		}
		if (camnum != 9)
		{
			if (CamCount == 4) {
				SignalCamera ();
			}
		}
	}
	
}
