// Stand-in for Unity's engine: Physics, Ray, RaycastHit, colliders, Collision, Rigidbody (not the real engine).
// Colliders are boxes only: raycasts test enabled BoxColliders; trigger contacts use world bounding boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		/// <summary>
		/// Unity returns the transform of the hit collider's attached rigidbody when there is one,
		/// but this stub always gives the collider's own transform.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;

		public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
	}

	/// <summary>What OnCollisionEnter receives; the host builds one (nothing here sends it).</summary>
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;

		public Collision(Collider collider, params ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		/// <summary>The collider as an oriented world box: centre, half extents, rotation.</summary>
		internal virtual bool WorldBox(out Vector3 center, out Vector3 half, out Quaternion rotation)
		{
			center = half = Vector3.zero;
			rotation = Quaternion.identity;
			return false;
		}

		internal void Place(Vector3 localCenter, Vector3 localHalf, out Vector3 center, out Vector3 half, out Quaternion rotation)
		{
			Vector3 s = transform.lossyScale;
			rotation = transform.rotation;
			center = transform.position + rotation * Vector3.Scale(localCenter, s);
			half = Vector3.Scale(localHalf, s);
			half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool WorldBox(out Vector3 c, out Vector3 half, out Quaternion rotation)
		{
			Place(center, size * 0.5f, out c, out half, out rotation);
			return true;
		}
	}

	/// <summary>
	/// Its base WorldBox returns false, so raycasts and trigger checks never see it, unlike Unity,
	/// where capsules take part in both.
	/// </summary>
	public class CapsuleCollider : Collider
	{
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
	}

	/// <summary>Holds its values; nothing integrates it.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public RigidbodyConstraints constraints;

		/// <summary>
		/// Velocity changes at once by force divided by mass, as in Unity's impulse mode, whereas
		/// Unity's default force mode scales the change by the physics time step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force / mass; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		/// <summary>Nearest enabled BoxCollider the ray enters within distance; a ray starting inside a box misses it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			bool found = false;
			foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!b.enabled || (layerMask & (1 << b.gameObject.layer)) == 0) continue;
				Vector3 c, h;
				Quaternion r;
				b.WorldBox(out c, out h, out r);
				Quaternion inv = Quaternion.Inverse(r);
				Vector3 o = inv * (origin - c), v = inv * d;
				float tin = float.NegativeInfinity, tout = float.PositiveInfinity, sign = 0;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					float oi = At(o, i), vi = At(v, i), hi = At(h, i);
					if (Mathf.Abs(vi) < 1e-9f)
					{
						if (oi < -hi || oi > hi) tout = float.NegativeInfinity;
						continue;
					}
					float t1 = (-hi - oi) / vi, t2 = (hi - oi) / vi, s = -1;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1; }
					if (t1 > tin) { tin = t1; axis = i; sign = s; }
					if (t2 < tout) tout = t2;
				}
				if (axis < 0 || tin > tout || tin < 0 || tin > distance || (found && tin >= hitInfo.distance)) continue;
				Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
				hitInfo.point = origin + d * tin;
				hitInfo.normal = r * (n * sign);
				hitInfo.distance = tin;
				hitInfo.collider = b;
				found = true;
			}
			return found;
		}

		/// <summary>Per frame: OnTriggerEnter to both objects of each newly overlapping pair (world bounding boxes) where one is a trigger.</summary>
		internal static void Step()
		{
			var cols = new List<Collider>();
			var mins = new List<Vector3>();
			var maxs = new List<Vector3>();
			foreach (Collider col in Object.FindObjectsOfType<Collider>())
			{
				Vector3 c, h;
				Quaternion r;
				if (!col.enabled || !col.WorldBox(out c, out h, out r)) continue;
				Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
				Vector3 e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				cols.Add(col);
				mins.Add(c - e);
				maxs.Add(c + e);
			}
			var now = new HashSet<(Collider, Collider)>();
			var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					// No rigidbody is needed here, unlike Unity, which sends trigger messages only
					// when one of the pair has one. Overlap is tested on axis-aligned bounds, so
					// rotated boxes can count as touching here when their true shapes would not
					// touch in Unity.
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					Rigidbody ra = a.attachedRigidbody;
					if (ra != null && ra == b.attachedRigidbody) continue;
					Vector3 mi = mins[i], ma = maxs[i], mj = mins[j], mb = maxs[j];
					if (mi.x > mb.x || mj.x > ma.x || mi.y > mb.y || mj.y > ma.y || mi.z > mb.z || mj.z > ma.z) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) enter.Add((a, b));
				}
			touching = now;
			foreach (var (a, b) in enter)
			{
				Send(a, b);
				Send(b, a);
			}
		}

		static void Send(Collider to, Collider other)
		{
			if (to == null || other == null) return;
			try { to.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
