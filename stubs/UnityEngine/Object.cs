// Stand-in for Unity's engine: Object (not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		/// <summary>A component's name is its game object's name.</summary>
		public string name
		{
			get { Component c = this as Component; return c != null && (object)c.go != null ? c.go.name : objectName; }
			set { Component c = this as Component; if (c != null && (object)c.go != null) c.go.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Reference identity (as the hash); a destroyed object also equals null.
		public override bool Equals(object other) { return other is Object ? ReferenceEquals(this, other) : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Make(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Make(original, true, position, rotation); }

		static Object Make(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject g = original as GameObject;
			Component comp = original as Component;
			if (g == null && comp == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (comp != null) g = comp.go;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(g, map);
			clone.name = g.name + "(Clone)";
			// A root in the scene, placed before Awake runs.
			clone.transform.localPosition = place ? position : g.transform.position;
			clone.transform.localRotation = place ? rotation : g.transform.rotation;
			foreach (Object o in map.Values)
				if (o is MonoBehaviour) Remap(o, map);
			Host.Register(clone);
			Host.RefreshTree(clone);
			return comp != null ? map[comp] : clone;
		}

		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name, false);
			g.tag = s.tag;
			g.layer = s.layer;
			g.activeSelfValue = s.activeSelf;
			Transform st = s.transform, t = g.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[s] = g;
			map[st] = t;
			foreach (Component c in s.components)
			{
				if (c is Transform) continue;
				Component k = c.CloneComponent();
				k.go = g;
				k.destroyed = false;
				MonoBehaviour m = k as MonoBehaviour;
				if (m != null) m.awoken = m.started = m.live = false;
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform ch in st.children)
			{
				GameObject cg = CloneTree(ch.gameObject, map);
				cg.transform.parentT = t;
				t.children.Add(cg.transform);
			}
			return g;
		}

		// Script fields that point into the cloned hierarchy are pointed at the clones; arrays and lists are copied.
		static void Remap(object o, Dictionary<Object, Object> map)
		{
			// Every instance field is remapped here, private and non-serialized ones too, whereas
			// Unity's Instantiate carries over only serialized fields.
			for (Type t = o.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(o);
					if (v is Object)
					{
						if (map.TryGetValue((Object)v, out Object m)) f.SetValue(o, m);
					}
					else if (v is Array)
					{
						var a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) a.SetValue(m, i);
						f.SetValue(o, a);
					}
					else if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var l = (IList)Activator.CreateInstance(v.GetType(), v);
						for (int i = 0; i < l.Count; i++)
							if (l[i] is Object e && map.TryGetValue(e, out Object m)) l[i] = m;
						f.SetValue(o, l);
					}
				}
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if ((object)obj != null) Host.pendingDestroys.Add(obj);
		}

		/// <summary>Components on active-in-hierarchy scene objects, enabled or not, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only components are gathered, so asking for GameObject or another non-component type
			// gives an empty array here, unlike Unity.
			var found = new List<T>();
			foreach (GameObject g in Host.scene.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is T) found.Add((T)(Object)c);
			return found.ToArray();
		}
	}
}
