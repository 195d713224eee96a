// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour (not the real engine).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		/// <summary>Copy made by Instantiate; components holding mutable collections copy them here.</summary>
		protected internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }

		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public Light light { get { return go.light; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		/// <summary>For scripts, OnEnable/OnDisable follow the change.</summary>
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour) Host.Refresh((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public static void print(object message) { Debug.Log(message); }
	}
}
