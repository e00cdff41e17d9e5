// Stand-in for the runtime helpers of an editor-tools plug-in: a scene singleton, a preview button
// that raises a click event, and the screen rectangle of an object. Written from how the scripts call them.
using System;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T cached;

	// The loaded scene's T, else a new GameObject carrying one; cached until it is destroyed.
	public static T instance {
		get {
			if (cached == null) {
				cached = UnityEngine.Object.FindObjectOfType<T>();
				if (cached == null) cached = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return cached;
		}
	}
}

public class DefaultPreviewButton : MonoBehaviour {
	public event Action ActionClick;

	/// The host's hook: a click on the button.
	public void Click() { OnClick(); }

	protected virtual void OnClick() {
		Action handler = ActionClick;
		if (handler != null) handler();
	}
}

public static class PreviewScreenUtil {
	// Screen rectangle (screen pixels, y up) around the corners of the world bounds of the object's
	// renderers and its children's, seen by Camera.main; empty when there is no renderer or camera.
	public static Rect getObjectBounds(GameObject go) {
		Camera camera = Camera.main;
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (camera == null || renderers.Length == 0) return new Rect(0f, 0f, 0f, 0f);
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (Renderer renderer in renderers) {
			Bounds bounds = renderer.bounds;
			Vector3 c = bounds.center, e = bounds.extents;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
				Vector3 s = camera.WorldToScreenPoint(corner);
				if (s.x < minX) minX = s.x;
				if (s.x > maxX) maxX = s.x;
				if (s.y < minY) minY = s.y;
				if (s.y > maxY) maxY = s.y;
			}
		}
		return new Rect(minX, minY, maxX - minX, maxY - minY);
	}
}
