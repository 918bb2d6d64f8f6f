// Stand-in for the Unity engine: Instantiate's copy of a hierarchy (inspector fields copied, inner references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly _engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original)._go : null);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = src.name + "(Clone)";
			root._transform._localPosition = src._transform.position; root._transform._localRotation = src._transform.rotation;
			EngineHost.Enter(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true, src._transform is RectTransform);
			go.tag = src.tag; go.layer = src.layer; go._activeSelf = src._activeSelf;
			Transform s = src._transform, d = go._transform;
			d._localPosition = s._localPosition; d._localRotation = s._localRotation; d._localScale = s._localScale;
			map[src] = go; map[s] = d;
			if (s is RectTransform) CopyFields(s, d, map, 0);
			foreach (Component c in src._components)
				if (!(c is Transform) && !c._destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(n);
					map[c] = n;
				}
			foreach (Transform ch in s._children)
			{
				GameObject cg = CloneTree(ch._go, map);
				cg._transform._parent = d;
				d._children.Add(cg._transform);
			}
			return go;
		}

		// Fields Unity would serialize: public or [SerializeField] (every field for the engine's own types), not readonly.
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fs;
			if (_fields.TryGetValue(type, out fs)) return fs;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (t.Assembly == _engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						list.Add(f);
			return _fields[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v;
				if (TryCopy(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
			}
		}

		static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object result)
		{
			result = value;
			// A null field stays null in the copy, while Unity's Instantiate gives a null field of
			// a serializable class, list or array type a new, empty value.
			if (value == null || value is string || value.GetType().IsValueType) return true;
			object mapped;
			if (value is Object) { if (map.TryGetValue(value, out mapped)) result = mapped; return true; }
			if (depth > 8) return false;
			// The copy follows the value's runtime type, while Unity's serializer uses the field's
			// declared type, so here an instance of a derived class is copied whole.
			Type t = value.GetType();
			if (value is Array)
			{
				Array a = (Array)value, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (!TryCopy(a.GetValue(i), map, depth + 1, out e)) return false; b.SetValue(e, i); }
				result = b;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)value) { object e; if (!TryCopy(x, map, depth + 1, out e)) return false; b.Add(e); }
				result = b;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !(value is Delegate))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, n, map, depth + 1);
				result = n;
				return true;
			}
			return false;
		}
	}
}
