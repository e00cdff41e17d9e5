/*
 * Turns the group that holds the given object, or Game.player when it is null, into loose physical
 * debris. It removes that group's existing rigidbodies and disables its movement and track
 * components. It then gives every mesh a box collider and a rigidbody, a push of 50 upward, and a
 * push of 30 with a spin of 10 to a randomly chosen side.
 */
using UnityEngine;

public class CrashManager : MonoBehaviour
{
		public CrashManager ()
		{
		}

		public void CrashEffect (GameObject go)
		{
				GameObject game = null;
				if (go == null) {
						game = Game.player;
				} else {
						game = go;
				}
				// Effects apply to the parent object, so every car under it is affected.
				GameObject target = game.transform.parent.gameObject;
				MeshRenderer[] rendererComponent = target.GetComponentsInChildren<MeshRenderer> ();
				SplineWalkerDistance[] swd = target.GetComponentsInChildren<SplineWalkerDistance> ();
				TrackItem[] ti = target.GetComponentsInChildren<TrackItem> ();
				TrainController[] tc = target.GetComponentsInChildren<TrainController> ();
				CompartmentController[] cc = target.GetComponentsInChildren<CompartmentController> ();
				Rigidbody[] rg = target.GetComponentsInChildren<Rigidbody> ();
				for (int r = 0; r < rg.Length; r++) {
						Destroy (rg [r]);
				}
				for (int c = 0; c < cc.Length; c++) {
						cc [c].enabled = false;
				}
				for (int r = 0; r < tc.Length; r++) {
						tc [r].enabled = false;
				}
				for (int r = 0; r < ti.Length; r++) {
						ti [r].enabled = false;
				}
				for (int s = 0; s < swd.Length; s++) {
						swd [s].enabled = false;
				}

				for (int i = 0; i < rendererComponent.Length; i++) {
						rendererComponent [i].gameObject.AddComponent<BoxCollider> ();
						rendererComponent [i].gameObject.AddComponent<Rigidbody> ();
						rendererComponent [i].gameObject.rigidbody.AddForce (50 * Vector3.up);
						// Random.Range with ints excludes the upper bound, so this gives 1 or 2
						// with even odds.
						if (UnityEngine.Random.Range (1, 3) == 1) {
								rendererComponent [i].gameObject.rigidbody.AddForce (30 * Vector3.right);
								rendererComponent [i].gameObject.rigidbody.AddTorque (10 * Vector3.right);
						} else {
								rendererComponent [i].gameObject.rigidbody.AddForce (30 * Vector3.left);
								rendererComponent [i].gameObject.rigidbody.AddTorque (10 * Vector3.left);
						}
				}
		}

		private void Start ()
		{
		}

		private void Update ()
		{
		
		}
}
