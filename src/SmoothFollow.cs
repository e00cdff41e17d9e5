/*
 * A chase camera that, each LateUpdate, eases its yaw and height toward the target's, then sits
 * distance units behind the target along that yaw and looks at it. Running in LateUpdate means it
 * uses the target's settled position for the frame.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour 
{
	public Transform target;

	public float distance = 40;
	public float height = 15;
	public float heightDamping = 2;
	public float rotationDamping = 3;

	private float wantedRotationAngle;
	private float wantedHeight;
	
	private float currentRotationAngle;
	private float currentHeight;
	
	private Quaternion currentRotation;
	
	private float _offsetHeight;
	private float _offsetRotation;
	
	void Start () 
	{
	}
	

	void LateUpdate () 
	{
		if (target == null)	{ return; }
		
		wantedRotationAngle = target.eulerAngles.y;
		wantedHeight = target.position.y + height;
		
		currentRotationAngle = transform.eulerAngles.y;
		currentHeight = transform.position.y;

		// Each frame closes damping times deltaTime of the gap, so rotationDamping 3 at 60 fps
		// closes 5% of the remaining angle.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle + _offsetRotation, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight + _offsetHeight, heightDamping * Time.deltaTime);
		
		currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

		transform.LookAt(target);
	}
}
