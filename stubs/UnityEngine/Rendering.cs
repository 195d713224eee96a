// Stand-in for Unity's engine: Renderer, SkinnedMeshRenderer, LineRenderer, TextMesh, Light, ParticleSystem,
// Camera, DepthTextureMode (not the real engine). Nothing is drawn; state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }

		/// <summary>Host side (not Unity API): the current vertices.</summary>
		public IReadOnlyList<Vector3> Positions { get { return positions; } }

		protected internal override Component CloneComponent()
		{
			var l = (LineRenderer)base.CloneComponent();
			l.positions = (Vector3[])positions.Clone();
			return l;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public void Play() { }
		public void Stop() { }
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
	}

	/// <summary>A pinhole camera over the whole screen: vertical fieldOfView, aspect from Screen.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public DepthTextureMode depthTextureMode;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// Camera-space direction (z = 1) through a screen pixel.
		Vector3 Local(Vector3 p)
		{
			float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tx = ty * Screen.width / Screen.height;
			return new Vector3((p.x / Screen.width * 2f - 1f) * tx, (p.y / Screen.height * 2f - 1f) * ty, 1f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position, transform.rotation * Local(position));
		}

		/// <summary>z of the point is the depth along the camera's forward.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (Local(position) * position.z);
		}

		/// <summary>Pixel x, y, and z = depth along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tx = ty * Screen.width / Screen.height;
			return new Vector3((l.x / (l.z * tx) + 1f) * 0.5f * Screen.width, (l.y / (l.z * ty) + 1f) * 0.5f * Screen.height, l.z);
		}
	}
}
