// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour (not the real engine).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		/// <summary>Copy made by Instantiate; components holding mutable collections copy them here.</summary>
		protected internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }
		public Light light { get { return go.light; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }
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
				// For Behaviours other than scripts the flag is only stored here, unlike Unity,
				// where disabling an AudioSource or Animator stops its work.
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
