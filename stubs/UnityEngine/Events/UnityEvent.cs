// Stand-in for the Unity engine: UnityEvent, UnityEvent<T> and UnityAction (persistent calls as the inspector holds them).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// One inspector entry: a method on a target object, with an optional fixed argument.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public bool hasArgument;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		internal void AddPersistent(Object target, string method, bool hasArg, object arg)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = method, hasArgument = hasArg, argument = arg });
		}

		protected void InvokePersistent(object[] eventArgs)
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray())
			{
				if (p.target == null) continue;
				MethodInfo m = EngineHost.FindMethod(p.target.GetType(), p.methodName);
				if (m == null) { Debug.LogError("Missing method " + p.methodName + " on " + p.target.name); continue; }
				int n = m.GetParameters().Length;
				object[] args = n == 0 ? null : p.hasArgument ? new[] { p.argument } : eventArgs;
				if (n > 0 && (args == null || args.Length != n)) { Debug.LogError("No argument for " + p.methodName); continue; }
				EngineHost.Invoke(m, p.target, args);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> _calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { _calls.Add(call); }
		public void Invoke()
		{
			InvokePersistent(null);
			foreach (UnityAction a in _calls.ToArray()) a();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> a in _calls.ToArray()) a(arg0);
		}
	}
}
