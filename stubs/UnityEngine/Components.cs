/*
 * Stand-in for the engine's components and assets the scripts touch: cameras (with the projection
 * the input code needs), box colliders and Physics.Raycast, and plain holders for lights, sound,
 * animation, rendering and rigid bodies. Nothing is drawn, played or simulated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3 }
	public enum RenderTextureFormat { ARGB1555 = 10 }
	public enum RigidbodyConstraints { FreezeAll = 126 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public float far { set { farClipPlane = value; } }
		float fixedAspect;
		public float aspect { get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; } set { fixedAspect = value; } }
		public static Camera main
		{
			get { return (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
		}
		public static Camera mainCamera { get { return main; } }
		/// <summary>
		/// Does nothing in this stub; in Unity the camera then renders with the replacement shader.
		/// </summary>
		public void SetReplacementShader(Shader shader, string tag) { }

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = transform.InverseTransformDirection(world - transform.position);
			float h = HalfHeight(p.z);
			if (h == 0f) h = 1e-6f;
			return new Vector3((p.x / (h * aspect) + 1f) / 2f * Screen.width, (p.y / h + 1f) / 2f * Screen.height, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			float h = HalfHeight(screen.z);
			Vector3 local = new Vector3((screen.x / Screen.width * 2f - 1f) * h * aspect, (screen.y / Screen.height * 2f - 1f) * h, screen.z);
			return transform.position + transform.TransformDirection(local);
		}
		public Ray ScreenPointToRay(Vector3 screen)
		{
			if (orthographic)
				return new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane)), transform.forward);
			// The perspective ray starts at the camera's position in this stub; Unity starts it on
			// the near clip plane. Both point the same way.
			Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 direction { get { return dir; } }
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		/// The box's world bounds (its rotation left out).
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
	}

	public static class Physics
	{
		/// <summary>
		/// Uses every layer, including layer 2. Unity's default mask leaves out the Ignore Raycast
		/// layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, -1); }
		/// Against the enabled BoxColliders of active objects: the nearest hit.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>())
			{
				Transform t = box.transform;
				Vector3 scale = t.lossyScale;
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0 || scale.x * scale.y * scale.z == 0f) continue;
				Vector3 o = t.InverseTransformPoint(ray.origin) - box.center;
				Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float half = (axis == 0 ? box.size.x : axis == 1 ? box.size.y : box.size.z) / 2f;
					if (Mathf.Abs(da) < 1e-9f) { miss = oa < -half || oa > half; continue; }
					float t1 = (-half - oa) / da, t2 = (half - oa) / da;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (miss || near > far || far < 0f) continue;
				// A ray that starts inside a box hits it here at distance 0. Unity does not report
				// a collider that holds the ray's origin.
				Vector3 point = t.TransformPoint(o + d * Mathf.Max(near, 0f) + box.center);
				float distance = (point - ray.origin).magnitude;
				if (distance <= maxDistance && distance < hit.distance) hit = new RaycastHit { distance = distance, collider = box };
			}
			return hit.collider != null;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Both are empty: no force or torque is applied, unlike Unity's rigid body.
		/// </summary>
		public void AddForce(Vector3 f) { }
		public void AddTorque(Vector3 t) { }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		float level = 1f;
		/// Kept within 0 to 1, as the engine keeps it.
		public float volume { get { return level; } set { level = Mathf.Clamp(value, 0f, 1f); } }
		public float pitch = 1f;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// No sound is played, so isPlaying stays true until Stop is called. In Unity it turns
		/// false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}
	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		public float speed = 1f;
		public void SetInteger(string name, int value) { integers[name] = value; }
		public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
		public void StopPlayback() { }
	}

	public class Shader : Object
	{
		public static void SetGlobalColor(string name, Color value) { }
	}
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
	public class RenderTexture : Texture
	{
		public bool useMipMap;
		public RenderTextureFormat format;
		public RenderTexture(int width, int height, int depth) { }
	}
	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		/// A material whose shader is made from the given shader source.
		public Material(string contents) { shader = new Shader(); }
		public void SetTexture(string name, Texture value) { }
	}
	public class Renderer : Component
	{
		Material[] mats = { new Material((Shader)null) };
		public bool enabled = true;
		/// <summary>
		/// A unit cube at the object's position, scaled by lossyScale. Unity gives the world bounds
		/// of the actual mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one)); } }
		public Material material { get { return mats[0]; } }
		public Material[] materials { get { return mats; } }
	}
	public class MeshRenderer : Renderer { }
	public class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f, farClipPlane = 100f, orthographicSize = 10f;
		public bool orthographic;
		public int ignoreLayers;
		public Material material;
	}
	public class TextMesh : Component
	{
		public string text = "";
	}
	public class Sprite : Object { }
	public class Font : Object { }

	public static class RenderSettings
	{
		public static Color ambientLight, fogColor;
		public static float fogDensity;
		public static bool fog;
	}
	public static class SystemInfo
	{
		/// <summary>
		/// Always true here; in Unity the answer depends on the device.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
