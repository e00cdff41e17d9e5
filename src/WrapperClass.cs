/*
 * Draws three rows of buttons, one button per package: load from the web, load from local storage,
 * and delete local data. pending_downloads counts loads still waiting for a result. The first load
 * subscribes onDownloaded to assMan's event, and the last result unsubscribes it. A successful
 * result instantiates the returned asset.
 */
using UnityEngine;

public class WrapperClass : MonoBehaviour {

	public AssetsManager assMan;

	private float delayseconds = 0.5f;
	private int total_packages = 3;
	private float bwidth;
	private float offset;
	private bool run = false;
	private int pending_downloads = 0;

	public void onDownloaded(DownloadResultData result)
	{
		// Pre-decrement: the handler leaves the event when the last outstanding load reports.
		if(--pending_downloads == 0) assMan.downloadResultEvent -= this.onDownloaded;

		if(result.success)
		{
			Instantiate(result.asset);
			Debug.Log("download success");
		}
		else
		{
			Debug.Log("download failure");
		}

	}


	void OnGUI()
	{
		// All buttons stay disabled until assMan is initialized.
		GUI.enabled = assMan.isInitialized; 
		for(int i =0; i<total_packages;i++){
			if(GUI.Button(new Rect(offset*(i+1) + bwidth*i,Screen.height/5,bwidth,Screen.height/5),"Asset "+i+"from web"))
			{
				// Post-increment: the handler is added only when the count was zero, so it is
				// never attached twice.
				if(pending_downloads++ == 0) assMan.downloadResultEvent += this.onDownloaded;
				StartCoroutine(assMan.LoadAsset(i));
			}
		}

		for(int i =0; i<total_packages;i++){
			if(GUI.Button(new Rect(offset*(i+1) + bwidth*i,Screen.height/2,bwidth,Screen.height/5),"Asset "+i+"from local"))
			{
				// A local load is started only when checkIfExists reports something other than
				// not_downloaded.
				if(assMan.checkIfExists(i)!=CheckResult.not_downloaded){
					if(pending_downloads++ == 0) assMan.downloadResultEvent += this.onDownloaded;
					StartCoroutine(assMan.LoadAssetFromLocal(i));
				}else{
					Debug.Log("Does not exist");
				}
			}
		}

		for(int i =0; i<total_packages;i++){
			if(GUI.Button(new Rect(offset*(i+1) + bwidth*i,Screen.height/1.3f,bwidth,Screen.height/5),"Delete Asset "+i))
			{
				if(assMan.checkIfExists(i)!=CheckResult.not_downloaded){
					assMan.deleteLocalData(i);
				}else{
					Debug.Log("Does not exist");
				}
			}
		}
		GUILayout.Label(assMan.percentage+"\nStatus:"+ assMan.status); 
	}

	// Use this for initialization
	void Start () {
	// Screen.width and total_packages*30 are ints, so this divides as integers. With width 1920,
	// offset is 21 and bwidth is 640-(21+7)=612. The buttons then sit at x = 21, 654 and 1287,
	// leaving a 21-pixel margin on the right.
	offset = Screen.width/(total_packages*30);
	Debug.Log("offset\t"+offset);
		bwidth = (Screen.width/total_packages) - ( offset + (offset/total_packages));
	}
	
	// Update is called once per frame
	void Update () {
	

	}

}
