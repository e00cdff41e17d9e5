// Stand-in for the ad service's SDK: shows no ad, only logs each call; OnExit quits as the service's exit does.
using UnityEngine;

public class RiseSdk {
	static RiseSdk instance;

	public static RiseSdk Instance { get { return instance ?? (instance = new RiseSdk()); } }

	public void Init() { Debug.Log("RiseSdk.Init()"); }
	public void ShowAd(string tag) { Debug.Log("RiseSdk.ShowAd(" + tag + ")"); }
	public void ShowBanner(int position) { Debug.Log("RiseSdk.ShowBanner(" + position + ")"); }
	public void CloseBanner() { Debug.Log("RiseSdk.CloseBanner()"); }

	public void OnExit() {
		Debug.Log("RiseSdk.OnExit()");
		Application.Quit();
	}
}
