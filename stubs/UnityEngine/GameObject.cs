// Stand-in for the Unity engine: GameObject (components, activity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true, _template, _dontDestroy;
		/// <summary>
		/// Any string can be assigned as the tag here; Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool template, bool rect = false)
		{
			this.name = name;
			_template = template;
			_transform = rect ? new RectTransform() : new Transform();
			_transform._go = this;
			_components.Add(_transform);
			if (!template) EngineHost._roots.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && !_template && !_destroyed && ((object)_transform._parent == null || _transform._parent._go.activeInHierarchy); } }
		internal bool activeChain { get { return _activeSelf && ((object)_transform._parent == null || _transform._parent._go.activeChain); } }

		public void SetActive(bool value)
		{
			if (value == _activeSelf) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			EngineHost.ActivityChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(_transform is RectTransform)) _transform.BecomeRect();
				return _transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}
		internal void Attach(Component c)
		{
			c._go = this;
			_components.Add(c);
			if (!_template) EngineHost.Register(c, activeInHierarchy);
		}

		public T GetComponent<T>() { Component c = GetComponent(typeof(T)); return c == null ? default(T) : (T)(object)c; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public Component[] GetComponents(Type type) { return _components.FindAll(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { Component c = GetComponentInChildren(typeof(T), includeInactive); return c == null ? default(T) : (T)(object)c; }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeChain) return;
			foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform ch in _transform._children.ToArray()) ch._go.Collect(type, includeInactive, list);
		}
		public T GetComponentInParent<T>() { Component c = GetComponentInParent(typeof(T)); return c == null ? default(T) : (T)(object)c; }
		/// <summary>
		/// Inactive objects are searched here too; Unity's GetComponentInParent returns only
		/// components on active GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; (object)t != null; t = t._parent)
			{
				Component c = t._go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		/// <summary>
		/// includeInactive is ignored, so components on inactive parents are always included; Unity
		/// leaves them out when it is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			for (Transform t = _transform; (object)t != null; t = t._parent) list.AddRange(t._go.GetComponents<T>());
			return list.ToArray();
		}
		static T[] Cast<T>(Component[] a) { return Array.ConvertAll(a, c => (T)(object)c); }
	}
}
