// Stand-in host for the engine stand-in (not Unity API): runs frames, keeps the scene, sets input.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> prefabs = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static string pendingLevel;
		static readonly Dictionary<string, Action> loaders = new Dictionary<string, Action>();
		static readonly List<string> presses = new List<string>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>Everything printed by Debug.Log/LogWarning/LogError/LogException and print.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Every URL Application.OpenURL was asked for.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>The texts GUI.Label drew in the last frame.</summary>
		public static readonly List<string> Labels = new List<string>();
		/// <summary>What SystemInfo reports; tests may change them.</summary>
		public static string DeviceId = Guid.NewGuid().ToString("N");
		public static string OperatingSystem = Environment.OSVersion.ToString();

		/// <summary>Destroys every scene object and prefab now (no messages) and resets time, input, prefs, screen, level, logs.</summary>
		public static void Reset()
		{
			foreach (GameObject g in scene) Forget(g);
			foreach (GameObject g in prefabs) Forget(g);
			scene.Clear();
			prefabs.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			pendingLevel = null;
			loaders.Clear();
			presses.Clear();
			Log.Clear();
			OpenedUrls.Clear();
			Labels.Clear();
			Time.time = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.Reset();
			PlayerPrefs.DeleteAll();
			SetScreen(1280, 720);
			Application.loadedLevelName = "";
			Resources.cache.Clear();
			GUI.depth = 0;
			GUI.color = Color.white;
		}

		static void Forget(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) Forget(t.gameObject);
		}

		/// <summary>One frame: time, physics, Start/Update/LateUpdate/OnGUI, then destroys and a pending level load.</summary>
		public static void Frame(float dt = 1f / 60f)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			try { Physics.Step(); }
			catch (Exception e) { Debug.LogException(e); }
			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour b in list)
				if (b.live && !b.destroyed && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			Labels.Clear();
			foreach (string message in new[] { "Update", "LateUpdate", "OnGUI" })
				foreach (MonoBehaviour b in list)
					if (b.live && !b.destroyed && b.started) Call(b, message);
			presses.Clear();
			while (pendingDestroys.Count > 0)
			{
				Object[] doomed = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in doomed) DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject g in scene.ToArray())
					if (g.transform.parent == null) DestroyNow(g);
				Application.loadedLevelName = level;
				Action loader;
				if (loaders.TryGetValue(level, out loader))
					try { loader(); }
					catch (Exception e) { Debug.LogException(e); }
			}
			Input.EndFrame();
		}

		/// <summary>Frames of dt until that much unscaled time has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (int n = (int)Math.Ceiling(seconds / dt - 1e-3); n > 0; n--) Frame(dt);
		}

		/// <summary>An object kept out of the scene: not found, no messages; Instantiate makes scene copies.</summary>
		public static GameObject MakePrefab(string name)
		{
			var g = new GameObject(name, false);
			g.isPrefab = true;
			prefabs.Add(g);
			return g;
		}

		/// <summary>The next GUI.Button / GUILayout.Button with this text this frame returns true (once).</summary>
		public static void PressButton(string text) { presses.Add(text); }
		internal static bool Pressed(string text) { return presses.Remove(text); }

		/// <summary>Called (after the scene is emptied) when that level is loaded.</summary>
		public static void OnLevel(string name, Action loader) { loaders[name] = loader; }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetMouse(Vector3 position) { Input.mouse = position; }
		/// <summary>GetMouseButtonDown/Up are true for the frame after a change.</summary>
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }

		internal static void Register(GameObject g)
		{
			scene.Add(g);
			foreach (Component c in g.components)
				if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			foreach (Transform t in g.transform.children) Register(t.gameObject);
		}

		internal static void MoveToPrefab(GameObject g)
		{
			g.isPrefab = true;
			scene.Remove(g);
			foreach (Component c in g.components)
				if (c is MonoBehaviour)
				{
					((MonoBehaviour)c).live = false;
					behaviours.Remove((MonoBehaviour)c);
				}
			foreach (Transform t in g.transform.children) MoveToPrefab(t.gameObject);
		}

		internal static void RefreshTree(GameObject root)
		{
			var list = new List<MonoBehaviour>();
			Collect(root, list);
			foreach (MonoBehaviour b in list) Refresh(b);
		}

		static void Collect(GameObject g, List<MonoBehaviour> list)
		{
			foreach (Component c in g.components)
				if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			foreach (Transform t in g.transform.children) Collect(t.gameObject, list);
		}

		/// <summary>Awake once the object is active; OnEnable/OnDisable when enabled-and-active changes.</summary>
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed || b.gameObject.isPrefab) return;
			if (!b.awoken && b.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool want = !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
			if (want == b.live) return;
			b.live = want;
			Call(b, want ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component k in g.components.ToArray()) DestroyNow(k);
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform);
				g.transform.destroyed = g.destroyed = true;
				scene.Remove(g);
				prefabs.Remove(g);
			}
			else if (c != null)
			{
				if (c is Transform) return;
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null)
				{
					if (m.live)
					{
						m.live = false;
						Call(m, "OnDisable");
					}
					if (m.awoken) Call(m, "OnDestroy");
					behaviours.Remove(m);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		/// <summary>Calls the script's method of that name (private too, most derived first); false if it has none.
		/// Without withArg only parameterless methods count. Exceptions are logged.</summary>
		internal static bool Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = Method(b.GetType(), name, withArg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new[] { arg == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : arg };
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		static MethodInfo Method(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= (withArg ? 1 : 0) && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}
	}
}
