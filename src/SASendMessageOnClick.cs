/*
 * On click, calls MethodName on Reciver by SendMessage; no error if nothing handles it.
 */
using UnityEngine;

public class SASendMessageOnClick : SAOnClickAction {
	
	public GameObject Reciver;
	public string MethodName;
	
	protected override void OnClick() {
		Reciver.SendMessage(MethodName, SendMessageOptions.DontRequireReceiver);
	}
}
