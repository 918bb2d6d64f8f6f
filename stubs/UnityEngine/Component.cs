// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, messages).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken, _started, _running;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return (object)_go == null ? null : _go._transform; } }
		public override string name { get { return (object)_go == null ? base.name : _go.name; } set { if ((object)_go != null) _go.name = value; else base.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		internal virtual bool IsEnabled { get { return true; } }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return _go.GetComponents(type); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return _go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { _go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName) { _go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { _go.BroadcastMessage(methodName, parameter); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal override bool IsEnabled { get { return m_Enabled; } }
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled) return;
				m_Enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return _running; } }
	}

	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return EngineHost.StartCoroutine(this, r as IEnumerator, methodName);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine._done = true; }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, routine, null); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, null, methodName); }
	}
}
