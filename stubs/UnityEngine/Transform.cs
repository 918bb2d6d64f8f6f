// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and local/world placement, no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while ((object)t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t._children) if (!c._destroyed && c._go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = _go.activeInHierarchy;
			if ((object)_parent != null) _parent._children.Remove(this); else EngineHost._roots.Remove(_go);
			_parent = p;
			if (p != null) p._children.Add(this); else if (!_go._template) EngineHost._roots.Add(_go);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.ActivityChanged(_go, was);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, while Unity reorders it among the
			// scene's root objects.
			if ((object)_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 position
		{
			get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Here lossyScale is the plain per-axis product of the local scales up the chain; Unity
		/// derives it from the world matrix, so the two differ under a rotated, non-uniformly
		/// scaled parent.
		/// </summary>
		public Vector3 lossyScale { get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return (object)_parent == null ? l : _parent.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)_parent != null) p = _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}

		public void Rotate(Vector3 axis, float angle) { _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }

		// Swaps this plain Transform for a RectTransform in place (AddComponent<RectTransform>, UI components).
		internal void BecomeRect()
		{
			RectTransform r = new RectTransform();
			r._go = _go; r._parent = _parent; r._children = _children;
			r._localPosition = _localPosition; r._localRotation = _localRotation; r._localScale = _localScale;
			r._awoken = _awoken; r._running = _running; r._started = _started;
			foreach (Transform c in _children) c._parent = r;
			if ((object)_parent != null) _parent._children[_parent._children.IndexOf(this)] = r;
			_go._components[_go._components.IndexOf(this)] = r;
			_go._transform = r;
			_destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
