/*
 * Places a random set of pooled character objects at a station and later sends them off. SetPeople
 * runs Init for random counts and the sample pool, runs PositionsInit to read the station's idle,
 * sitting and walking children and clamp those counts, and then gives each chosen person a
 * HumanMovement with a type code: 3 idle, 1 walking, 2 sitting, 4 drawn from the idle ones.
 * EnTrainPeople marks them loaded, waits ten seconds, then stops them and turns the flag green.
 * RemovePeople moves them far away for reuse. The station master, its animator and the flag
 * material are static and are set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PeopleManager : MonoBehaviour {

	GameObject[] peopleSamples;
	GameObject[] idlePos;
	GameObject[] sittingPos;
	GameObject[] walkingPaths;
	int[] type;
	
	int peopleWalking;
	int peopleSitting;
	int maxPeople = 14;
	int totalPeople;
	
	GameObject[] selectedPPL;
	
	bool isSittingPosEmpty;
	bool isWalkingPosEmpty;
	bool isIdlePosEmpty;
	
	public static GameObject stationMaster;
	public static Animator stationMasterAnimator;

	public static Material flagMat;

	/// <summary>
	/// Picks distinct random indices.
	/// </summary>
	/// <returns>Array.</returns>
	/// <param name="ranLen">Ran length.</param>
	/// <param name="pos_array_len">Position of array len.</param>
	int[] assignRandomPos(int ranLen, int pos_array_len){
		
		// Entries start at -10 so index 0 counts as a real pick. Draws with Random.Range(0,
		// pos_array_len), whose upper bound is excluded, and rejects duplicates. After 500 draws
		// it returns early, leaving -10 in unfilled slots. For example, ranLen 3 and pos_array_len
		// 2 can fill only two slots, so callers need ranLen no greater than pos_array_len.
		int[] intArr = new int[ranLen];	
		    try 
				{
			for (int i = 0; i < intArr.Length; i++){
				intArr[i] = -10;
			}
			
			int count = 0;
			
			int abortloopcount = 0;
			
			while (count < intArr.Length){
				abortloopcount++;
				
				if (abortloopcount >= 500){
					// no more items to select
					return intArr;
				}
				
				bool notfound = false;
				
				int randomvalue = UnityEngine.Random.Range(0, pos_array_len);
				
				for (int i = 0; i < intArr.Length; i++){
					if (intArr[i] == randomvalue){
						notfound = true;
						break;
					}
				}
				
				if (!notfound) {
					intArr[count] = randomvalue;
					count++;
				}
			}
		}
		catch (Exception ex) {
		   FeatureManager.handleException(ex.StackTrace.ToString());
		}
		return intArr;
	}

	/// <summary>
	/// Wait to on train.
	/// </summary>
	/// <returns>The train people.</returns>
	public IEnumerator EnTrainPeople() {
		
		// Stops the station master's flag animation while people board.
		stationMasterAnimator.SetInteger("animint", 0);
		
		for (int i = 0; i < totalPeople; i++){
			// Type 4 people are left out. A "no_enter" person gets no HumanMovement when the
			// station has no walking paths, so the null check skips them.
			if ( type[i] != 4 && HumanMovement.possibleTargets.Count > 0 && selectedPPL[i].GetComponent<HumanMovement>() != null) {
				selectedPPL[i].GetComponent<HumanMovement>().isloaded = true;
			}
		}
		
		// Targets are checked again after the wait, since the count read before it may have
		// changed.
		yield return new WaitForSeconds(10);
		
		if (HumanMovement.possibleTargets.Count > 0) {
			for (int i = 0; i < totalPeople; i++){
				if ( type[i] != 4 && HumanMovement.possibleTargets.Count > 0 && selectedPPL[i].GetComponent<HumanMovement>() != null) {
					selectedPPL[i].GetComponent<HumanMovement>().animator.SetInteger("animint", 0);
					selectedPPL[i].GetComponent<HumanMovement>().playingAnim = "idle";
					// The 0.3 second delay lets the idle animation be set before the component
					// goes.
					Destroy(selectedPPL[i].GetComponent<HumanMovement>(), 0.3f);
				}
			}
		}
		
		flagMat.color = Color.green;
		stationMasterAnimator.SetInteger("animint", 1);
		
	}
	/// <summary>
	/// Inits the People.
	/// </summary>
	void Init(){
		   try 
				{
			// Integer Random.Range excludes its maximum: walkers and sitters are 1 or 2, and
			// totalPeople is 10 to 13.
			peopleWalking = UnityEngine.Random.Range(1,3);
			peopleSitting = UnityEngine.Random.Range(1,3);
			totalPeople = UnityEngine.Random.Range(10,maxPeople);
			
			PeoplePoolingInit();
		}
		catch (Exception ex) {
		   FeatureManager.handleException(ex.StackTrace.ToString());
		}
	}
	/// <summary>
	/// Peoples the pooling init.
	/// </summary>
	void  PeoplePoolingInit(){
		// Every child of the scene object "PeopleSample" becomes a pooled person.
		GameObject psamples = GameObject.Find("PeopleSample");
		int len = psamples.transform.childCount;
		peopleSamples = new GameObject[len];
		for (int i=0; i < len; i++)
		{
			peopleSamples [i] = psamples.transform.GetChild (i).gameObject;
		}
	}
	/// <summary>
	/// Positionses the init.
	/// </summary>
	/// <param name="pplParent">Ppl parent.</param>
	void PositionsInit(GameObject pplParent){
		
		if(pplParent.transform.FindChild("Idle Positions") != null && pplParent.transform.FindChild("Idle Positions").childCount != 0){
			isIdlePosEmpty = false;
		}else {
			isIdlePosEmpty = true;
		}
		
		if(!isIdlePosEmpty){
			GameObject idle = pplParent.transform.FindChild("Idle Positions").gameObject;
			int len = idle.transform.childCount;
			
			// Clamping totalPeople to both the idle spots and the samples keeps assignRandomPos
			// able to find distinct indices. With 8 idle children, 20 samples and totalPeople 12,
			// len and totalPeople both become 8.
			if(len > peopleSamples.Length){
				len = peopleSamples.Length;
			}
			if(totalPeople > len){
				totalPeople = len;
			}
			
			idlePos = new GameObject[len];
			for (int i=0; i < len; i++)
			{
				idlePos[i] = idle.transform.GetChild (i).gameObject;
			}
		}else {
			// A station with no idle positions places nobody.
			totalPeople = 0;
		}
		
		if(pplParent.transform.FindChild("Sitting Positions") != null && pplParent.transform.FindChild("Sitting Positions").childCount != 0){
			isSittingPosEmpty = false;
		}else {
			isSittingPosEmpty = true;
		}
		if(!isSittingPosEmpty){
			GameObject sitting = pplParent.transform.FindChild("Sitting Positions").gameObject;
			int len = sitting.transform.childCount;
			sittingPos = new GameObject[len];
			for (int i=0; i < len; i++)
			{
				sittingPos[i] = sitting.transform.GetChild (i).gameObject;
			}
		}else {
			peopleSitting = 0;
		}
		if(pplParent.transform.FindChild("Walking Paths") != null && pplParent.transform.FindChild("Walking Paths").childCount != 0){
			isWalkingPosEmpty = false;
		}else {
			isWalkingPosEmpty = true ;
		}
		if(!isWalkingPosEmpty){
			GameObject walking = pplParent.transform.FindChild("Walking Paths").gameObject;
			int len = walking.transform.childCount;
			walkingPaths = new GameObject[len];
			for (int i=0; i < len; i++)
			{
				walkingPaths[i] = walking.transform.GetChild (i).gameObject;
			}
		}else {
			peopleWalking = 0;
		}
	}
	
	/// <summary>
	/// Removes the people.
	/// </summary>
	public void RemovePeople(){
		   try 
				{
			// Objects stay active and are only moved and stripped of HumanMovement, so SetPeople
			// can reuse them.
			for (int i = 0; i< totalPeople ; i++){
				selectedPPL[i].SetActive(true);
				selectedPPL[i].transform.position = new Vector3(-1000,-1000,-1000);
				Destroy(selectedPPL[i].GetComponent<HumanMovement>());
			}
			stationMasterAnimator.SetInteger("animint", 0);
			stationMaster.transform.position = new Vector3(-1000,-1000,-1010);
		}
		catch (Exception ex) {
		   FeatureManager.handleException(ex.StackTrace.ToString());
		}

	}
	
	/// <summary>
	/// Places the people at a station.
	/// </summary>
	public void SetPeople(GameObject pplParent){
		   try 
				{
			
			// Init must come before PositionsInit, which clamps the counts that Init draws.
			Init();
			PositionsInit(pplParent);
			
			selectedPPL = new GameObject[totalPeople];
			type = new int[totalPeople];
			
			int[] assignedpeople = assignRandomPos(totalPeople, peopleSamples.Length);
			
			for (int i = 0; i<totalPeople; i++){
				selectedPPL[i] = peopleSamples[assignedpeople[i]];	
			}
			
			assignedpeople = assignRandomPos(totalPeople, idlePos.Length);
			
			for (int i = 0; i< totalPeople ; i++){
				selectedPPL[i].transform.position = idlePos[assignedpeople[i]].transform.position;
				selectedPPL[i].transform.rotation = idlePos[assignedpeople[i]].transform.rotation;
				selectedPPL[i].SetActive(true);
				// People named "no_enter" never get the idle type 3. They walk a random path if
				// one exists; otherwise they keep type 0 and no component.
				if(!selectedPPL[i].name.Contains("no_enter")){
					selectedPPL[i].AddComponent<HumanMovement>();
					selectedPPL[i].GetComponent<HumanMovement>().type = 3;
					selectedPPL[i].GetComponent<HumanMovement>().point = idlePos[assignedpeople[i]];
					type[i] = 3;
				}else {
					
					if(!isWalkingPosEmpty){
						selectedPPL[i].AddComponent<HumanMovement>();
						selectedPPL[i].GetComponent<HumanMovement>().type = 1;
						selectedPPL[i].GetComponent<HumanMovement>().path = walkingPaths[UnityEngine.Random.Range(0, walkingPaths.Length)];
						type[i] = 1;
					}
				}
			}
			
			// Only type 3 people can be turned into walkers or sitters, so the "no_enter" people
			// above are never picked.
			int count = 0;
			int abortloopcount = 0;
			if(!isWalkingPosEmpty){
				if(peopleWalking > walkingPaths.Length){
					peopleWalking = walkingPaths.Length;
				}
				// gives up after 500 draws when too few people may walk
				while(count < peopleWalking && abortloopcount++ < 500){
					int ran = UnityEngine.Random.Range(0, totalPeople);
					
					if(!(selectedPPL[ran].name.Contains("no_walk")) && type[ran] == 3){
						selectedPPL[ran].GetComponent<HumanMovement>().type = 1;
						// Each walker takes the next path in order, so the first peopleWalking
						// paths are each used once.
						selectedPPL[ran].GetComponent<HumanMovement>().path = walkingPaths[count];
						type[ran] = 1;
						count++;
					}
				}
			}
			
			count = 0;
			abortloopcount = 0;
			if(!isSittingPosEmpty){
				if(peopleSitting > sittingPos.Length){
					peopleSitting = sittingPos.Length;
				}
				// Distinct sitting spots are drawn first, so two sitters never share a spot.
				assignedpeople = assignRandomPos(peopleSitting, sittingPos.Length);
				
				// gives up after 500 draws when too few people may sit
				while(count < peopleSitting && abortloopcount++ < 500){
					int ran = UnityEngine.Random.Range(0, totalPeople);
					if(!(selectedPPL[ran].name.Contains("no_sit")) && type[ran] == 3){
						selectedPPL[ran].GetComponent<HumanMovement>().type = 2;
						selectedPPL[ran].GetComponent<HumanMovement>().point = sittingPos[assignedpeople[count]];
						type[ran] = 2;
						count++;
					}
				}
			}
			
			for (int i=0; i<totalPeople; i++){
				// Random.Range(1,4) gives 1, 2 or 3, so each person still idle becomes type 4 with
				// a one in three chance.
				if(type[i] == 3 && UnityEngine.Random.Range(1,4) == 1){
					selectedPPL[i].GetComponent<HumanMovement>().type = 4;
					type[i] = 4;
				}
			}
			
			// The station object must have a "stationMasterPoint" child. An exception from here or
			// any earlier step goes to the handler and skips the rest.
			GameObject staPoint = pplParent.transform.FindChild("stationMasterPoint").gameObject;
			stationMaster.transform.position = staPoint.transform.position;
			stationMaster.transform.eulerAngles = staPoint.transform.eulerAngles;
			
			flagMat.color = Color.red;
			stationMasterAnimator.SetInteger("animint", 1);
		}
		catch (Exception ex) {
		   FeatureManager.handleException(ex.StackTrace.ToString());
		}
		
	}
	
	void Start () {
		stationMaster = GameObject.Find("stationMaster");
		// The flag's material is shared by SetPeople (red) and EnTrainPeople (green).
		flagMat = GameObject.Find("stationMasterFlag").renderer.material;
		stationMasterAnimator = stationMaster.GetComponent<Animator>();
	}
}
