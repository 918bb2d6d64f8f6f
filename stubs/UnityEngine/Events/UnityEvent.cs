// Stand-in for the Unity engine: UnityEvent and UnityEvent<T> (persistent calls as the inspector holds them).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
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
		/// <summary>
		/// Only persistent calls run; this stub keeps no runtime listeners, whereas Unity's
		/// UnityEvent also invokes those added with AddListener.
		/// </summary>
		public void Invoke() { InvokePersistent(null); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); }
	}
}
