// Stand-in for the Unity engine: Camera (orthographic projection only, no rendering).
using System.Collections.Generic;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		static readonly List<Camera> _enabled = new List<Camera>();
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		[SerializeField] float _aspect = -1f;

		public float aspect { get { return _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; } set { _aspect = value; } }

		void OnEnable() { _enabled.Add(this); }
		void OnDisable() { _enabled.Remove(this); }
		internal static void ClearAll() { _enabled.Clear(); }

		/// <summary>
		/// When no enabled camera is tagged MainCamera, this stub returns the first enabled camera,
		/// while Unity returns null.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in _enabled) if (c.tag == "MainCamera") return c;
				return _enabled.Count > 0 ? _enabled[0] : null;
			}
		}

		/// <summary>
		/// This stub uses orthographic math only: unlike Unity, it reads neither the orthographic
		/// flag nor fieldOfView.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize;
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = orthographicSize;
			return new Vector3(l.x / (2f * h * aspect) + 0.5f, l.y / (2f * h) + 0.5f, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward); }
	}
}
