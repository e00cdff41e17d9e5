/*
 * Stand-in for the engine's player loop: the scene registry and Resources templates, the frame loop
 * (Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, destroys, level loads), life-cycle
 * calls by name, coroutines and cloning. The host program and the tests drive it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string levelToLoad;
		public static bool QuitRequested;
		public static string LoadedLevelName = "";

		internal static void Register(GameObject g) { objects.Add(g); g.isAsset = building < 0; }
		internal static IEnumerable<GameObject> SceneObjects() { return HierarchyOrder(objects.Where(g => !g.isAsset && !g.destroyed && g.transform.parent == null)); }
		static IEnumerable<GameObject> HierarchyOrder(IEnumerable<GameObject> roots)
		{
			foreach (GameObject root in roots.ToList())
			{
				yield return root;
				foreach (GameObject child in HierarchyOrder(root.transform.children.Select(c => c.gameObject))) yield return child;
			}
		}
		public static IEnumerable<GameObject> Hierarchy() { return SceneObjects(); }

		/// Clears every object (stale references then compare equal to null), scene, template and coroutine, and the clock (for tests).
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			foreach (Object o in resources.Values) o.destroyed = true;
			objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); scenes.Clear(); sceneOrder.Clear(); resources.Clear();
			levelToLoad = null; QuitRequested = false; LoadedLevelName = ""; building = 0;
			Time.Reset(); Input.SetState(Vector3.zero, false, new Touch[0]); GUI.enabled = true;
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }
		public static string SceneName(int index) { return sceneOrder[index]; }

		/// Registers a Resources template: what the builder makes is an asset, in no scene and with no life cycle.
		public static void RegisterResource(string path, Func<Object> builder) { resources[path] = Asset(builder); }
		internal static Object Asset(Func<Object> builder)
		{
			building--;
			try { return builder(); }
			finally { building++; }
		}
		internal static Object LoadResource(string path) { return resources.TryGetValue(path, out Object o) ? o : null; }

		internal static void RequestLoad(string name) { levelToLoad = name; }

		/// Loads a registered scene at once: the old scene's objects go, the builder makes the new ones, then they wake.
		public static void LoadLevelNow(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene " + name);
			levelToLoad = null;
			foreach (GameObject g in objects.Where(g => !g.isAsset && !g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(g);
			pendingDestroys.RemoveAll(p => p.Key.destroyed);
			LoadedLevelName = name;
			int first = objects.Count;
			building++;
			try { scenes[name](); }
			finally { building--; }
			List<GameObject> made = objects.Skip(first).Where(g => !g.isAsset && !g.destroyed).ToList();
			foreach (GameObject g in HierarchyOrder(made.Where(g => g.transform.parent == null || !made.Contains(g.transform.parent.gameObject))).ToList())
				if (g.activeInHierarchy) Wake(g);
		}

		internal static void ComponentAdded(Component c)
		{
			if (building == 0 && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && c is MonoBehaviour mb) Awaken(mb);
		}
		static void Wake(GameObject g) { foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Awaken(mb); }
		static void Awaken(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
		}
		internal static void ActivationChanged(GameObject g, bool nowActive)
		{
			if (g.isAsset || building != 0) return;
			foreach (GameObject o in HierarchyOrder(new[] { g }).ToList())
			{
				if (nowActive) { if (o.activeInHierarchy) Wake(o); continue; }
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
				coroutines.RemoveAll(c => c.owner.gameObject == o);
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			(Type, string) key = (type, name);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[key] = m;
		}

		/// Calls a message by name; an IEnumerator result runs as a coroutine. Returns whether the receiver has it.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		/// The scripts of the active scene objects, in hierarchy order; an inactive object's subtree is skipped whole.
		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.Where(g => !g.isAsset && !g.destroyed && g.transform.parent == null).ToList()) AddRunning(g, list);
			return list;
		}
		static void AddRunning(GameObject g, List<MonoBehaviour> list)
		{
			if (!g.activeSelf || g.destroyed) return;
			foreach (Component c in g.components) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform child in g.transform.children.ToArray()) AddRunning(child.gameObject, list);
		}
		static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in Running())
				if (Method(mb.GetType(), name) != null && mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, name, null);
		}

		/// Sends OnApplicationPause to every script, as when the app goes to the background and back.
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Running()) if (mb.awoken) Call(mb, "OnApplicationPause", paused);
		}

		/// Runs one frame of game time.
		public static void RunFrame()
		{
			Time.Advance();
			foreach (MonoBehaviour mb in Running())
				if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start", null); }
			// FixedUpdate runs exactly once per frame, at the frame's fixed 1/30 s step. Unity
			// runs it zero or more times per frame at its own fixed timestep.
			Broadcast("FixedUpdate");
			Broadcast("Update");
			ResumeCoroutines();
			Broadcast("LateUpdate");
			// OnGUI is called once per frame here. Unity calls it once per GUI event, so usually
			// several times per frame.
			Broadcast("OnGUI");
			GUI.pressed = null;
			foreach (KeyValuePair<Object, float> p in pendingDestroys.ToList())
				if (p.Value <= Time.time) { pendingDestroys.Remove(p); DestroyNow(p.Key); }
			if (levelToLoad != null) LoadLevelNow(levelToLoad);
			Input.EndFrame();
		}
		public static void RunSeconds(float seconds)
		{
			for (int i = 0, n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)); i < n && !QuitRequested; i++) RunFrame();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, first = routine };
			if (routine == null) { c.done = true; return c; }
			c.routines.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutine(MonoBehaviour owner, Coroutine c, IEnumerator routine)
		{
			foreach (Coroutine x in coroutines.Where(x => x.owner == owner && (x == c || (routine != null && x.first == routine))).ToList()) { x.done = true; coroutines.Remove(x); }
		}
		internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(x => x.owner == owner); }

		static void ResumeCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
				if (c.waitingOn is WaitForSeconds && Time.time < c.resumeAt) continue;
				if (c.waitingOn is Coroutine inner && !inner.done) continue;
				Step(c);
			}
		}

		static void Step(Coroutine c)
		{
			c.waitingOn = null;
			while (c.routines.Count > 0)
			{
				IEnumerator top = c.routines.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; c.routines.Clear(); }
				if (!more) { if (c.routines.Count > 0) c.routines.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.routines.Push(nested); continue; }
				c.waitingOn = y;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		internal static void ScheduleDestroy(Object obj, float at) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, at)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			// Destroying a Transform destroys its whole GameObject here. Unity refuses, logging an
			// error that the Transform component can't be destroyed.
			if (obj is Transform t && !(obj.destroyed)) { DestroyNow(t.gameObject); return; }
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) DestroyComponent(c);
				g.transform.parent?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
				return;
			}
			if (obj is Component comp) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
				Call(mb, "OnDestroy", null);
				StopCoroutines(mb);
			}
			c.destroyed = true;
		}

		/// Clones a GameObject (with its hierarchy and components) or a component's GameObject.
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			building++;
			GameObject copy;
			try { copy = CloneTree(source, null, map); }
			finally { building--; }
			copy.name = source.name + "(Clone)";
			foreach (object o in map.Values) if (o is Component c) Remap(c, map);
			if (copy.activeInHierarchy) foreach (GameObject g in HierarchyOrder(new[] { copy }).ToList()) if (g.activeInHierarchy) Wake(g);
			return original is GameObject ? copy : (Object)map[original];
		}
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic, hideFlags = source.hideFlags };
			map[source] = g;
			Transform st = source.transform, t = g.transform;
			map[st] = t;
			if (parent != null) { t.parent = parent; }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (FieldInfo f in Fields(typeof(RectTransform))) f.SetValue(t, f.GetValue(st));
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
			if (!source.activeSelf) g.SetActive(false);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[type] = list.ToArray();
		}
		static void Remap(Component copy, Dictionary<object, object> map)
		{
			if (copy is Transform) return;
			Component source = (Component)map.First(p => p.Value == (object)copy).Key;
			if (copy is Behaviour b) b.enabled = ((Behaviour)source).enabled;
			// Copies every instance field, private non-serialized ones included. Unity's
			// Instantiate copies only serialized fields, and the rest keep the values their
			// initialisers give.
			foreach (FieldInfo f in Fields(copy.GetType())) f.SetValue(copy, CopyValue(f.GetValue(source), map));
		}
		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
			if (value is Array a && !(value is string))
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) n.Add(CopyValue(item, map));
				return n;
			}
			if (type.IsClass && type.IsSerializable && !(value is Delegate) && type.GetConstructor(Type.EmptyTypes) != null && type.Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(type);
				for (Type t = type; t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) f.SetValue(n, CopyValue(f.GetValue(value), map));
				return n;
			}
			// Any other reference value, such as a Dictionary or a non-serializable class, is
			// shared between original and clone. Unity does not copy such a field, so the clone
			// keeps its own initial value.
			return value;
		}
	}
}
