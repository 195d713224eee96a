// Stand-in for Unity's engine: GameObject (not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isPrefab;
		readonly Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
			if (register) Host.Register(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity rejects a tag that is not defined in
		/// its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (t.parentT == null || t.parentT.go.activeInHierarchy); }
		}

		/// <summary>OnEnable/OnDisable (and a first Awake) follow for every script in the hierarchy.</summary>
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Host.RefreshTree(this);
		}

		/// <summary>The first active-in-hierarchy scene object of that name.</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is compared whole here, whereas Unity reads it as a path
			// through the hierarchy.
			foreach (GameObject g in Host.scene)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the RequireComponent types missing first; Awake/OnEnable run now on an active scene object.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && !isPrefab)
			{
				Host.behaviours.Add(m);
				Host.Refresh(m);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T) list.Add((T)c);
			return list.ToArray();
		}

		/// <summary>Depth first from this object, on active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) return null;
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < t.childCount; i++) found = t.GetChild(i).go.GetComponentInChildren<T>();
			return found;
		}

		/// <summary>Calls the named method (0 or 1 parameter, private too) on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (!isPrefab && activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour && Host.Call((MonoBehaviour)c, methodName, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
