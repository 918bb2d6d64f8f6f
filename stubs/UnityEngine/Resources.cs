// Stand-in for the Unity engine: Resources, TextAsset and the prefab data loader (<path>.prefab.json -> inert template).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset() { _text = ""; }
		public TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		internal static void ClearCache() { _cache.Clear(); }
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object o;
			if (_cache.TryGetValue(key, out o) && o) return o;
			o = null;
			string file = Path.Combine(Root, path);
			// Text assets are found only as .xml, .txt or .json here, while Unity also imports
			// .bytes, .csv and other text extensions.
			if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(file + ".prefab.json"))
			{
				GameObject go = PrefabLoader.Load(file + ".prefab.json", Path.GetFileName(path));
				o = type == typeof(Object) || type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
			}
			else if (type.IsAssignableFrom(typeof(TextAsset)) && FirstExisting(file, ".xml", ".txt", ".json") != null)
				o = new TextAsset(File.ReadAllText(FirstExisting(file, ".xml", ".txt", ".json"))) { name = Path.GetFileName(path) };
			else if (HasPlaceholder(file) && !type.IsAbstract && type != typeof(TextAsset) && type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				// Other asset types come back as a fresh default instance that only carries the
				// name, while Unity loads the stored asset's data.
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			if (o != null) _cache[key] = o;
			return o;
		}
		static string FirstExisting(string file, params string[] exts)
		{
			foreach (string e in exts) if (File.Exists(file + e)) return file + e;
			return null;
		}
		static bool HasPlaceholder(string file)
		{
			string dir = Path.GetDirectoryName(file), name = Path.GetFileName(file);
			if (!Directory.Exists(dir)) return false;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileName(f);
				if (n == name || (n.StartsWith(name + ".") && !n.EndsWith(".prefab.json"))) return true;
			}
			return false;
		}
	}

	// Builds an inactive-in-scene, inert GameObject tree from the prefab data.
	internal static class PrefabLoader
	{
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static GameObject Load(string file, string defaultName)
		{
			try
			{
				using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
				List<KeyValuePair<GameObject, JsonElement>> nodes = new List<KeyValuePair<GameObject, JsonElement>>();
				GameObject root = Build(doc.RootElement, defaultName, null, nodes);
				foreach (KeyValuePair<GameObject, JsonElement> n in nodes)
				{
					JsonElement comps;
					if (!n.Value.TryGetProperty("components", out comps)) continue;
					foreach (JsonProperty cp in comps.EnumerateObject())
					{
						Component c = n.Key.GetComponent(ResolveType(cp.Name));
						foreach (JsonProperty fp in cp.Value.EnumerateObject()) SetMember(c, fp.Name, fp.Value, root);
					}
				}
				return root;
			}
			catch (Exception e) { throw new Exception("Prefab data " + file + ": " + e.Message, e); }
		}

		static GameObject Build(JsonElement e, string defaultName, Transform parent, List<KeyValuePair<GameObject, JsonElement>> nodes)
		{
			JsonElement v;
			string name = e.TryGetProperty("name", out v) ? v.GetString() : defaultName;
			GameObject go = new GameObject(name, true, e.TryGetProperty("rect", out v) && v.GetBoolean());
			if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
			if (e.TryGetProperty("active", out v)) go._activeSelf = v.GetBoolean();
			if (e.TryGetProperty("pos", out v)) go._transform._localPosition = (Vector3)Convert(v, typeof(Vector3), null, null);
			if (e.TryGetProperty("rot", out v)) go._transform._localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null, null));
			if (e.TryGetProperty("scale", out v)) go._transform._localScale = (Vector3)Convert(v, typeof(Vector3), null, null);
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
			if (e.TryGetProperty("components", out v))
				foreach (JsonProperty cp in v.EnumerateObject())
				{
					Type t = ResolveType(cp.Name);
					if (t == null) throw new Exception("unknown component type " + cp.Name);
					if (go.GetComponent(t) == null || go.GetComponent(t).GetType() != t) go.AddComponent(t);
				}
			nodes.Add(new KeyValuePair<GameObject, JsonElement>(go, e));
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement ch in v.EnumerateArray()) Build(ch, "GameObject", go._transform, nodes);
			return go;
		}

		// A type by short name (global game types, UnityEngine.* by simple name) or full name, across loaded assemblies.
		internal static Type ResolveType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found)) return found;
			// The game's assembly may not be loaded yet: load the app's own referenced assemblies first.
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (AssemblyName r in a.GetReferencedAssemblies())
					if (File.Exists(Path.Combine(AppContext.BaseDirectory, r.Name + ".dll"))) Assembly.Load(r);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = Array.FindAll(ex.Types, x => x != null); }
				foreach (Type t in ts)
				{
					if (!typeof(Component).IsAssignableFrom(t) || (t.Name != name && t.FullName != name)) continue;
					if (found == null || t.Namespace == null || t.FullName == name) found = t;
				}
			}
			if (found != null) _types[name] = found;
			return found;
		}

		static void SetMember(object target, string member, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				// A property's inspector field (m_IsOn for isOn) is set directly, so no setter logic runs on the template.
				FieldInfo f = t.GetField(member, All | BindingFlags.DeclaredOnly) ?? t.GetField("m_" + char.ToUpper(member[0]) + member.Substring(1), All | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root, f.GetValue(target))); return; }
				PropertyInfo p = t.GetProperty(member, All | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root, p.CanRead ? p.GetValue(target) : null)); return; }
			}
			throw new Exception(target.GetType().Name + " has no member " + member);
		}

		static float F(JsonElement a, int i, float d) { return i < a.GetArrayLength() ? a[i].GetSingle() : d; }

		static object Convert(JsonElement v, Type type, GameObject root, object current)
		{
			JsonElement r;
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out r))
			{
				Transform t = root._transform.Find(r.GetString());
				if (t == null) throw new Exception("no object at " + r.GetString());
				if (type == typeof(GameObject) || type == typeof(Object)) return t._go;
				Component c = t._go.GetComponent(type);
				if (c == null) throw new Exception("no " + type.Name + " at " + r.GetString());
				return c;
			}
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("res", out r))
			{
				Object o = Resources.Load(r.GetString(), type);
				if (o == null) Debug.LogWarning("Prefab data: no resource " + r.GetString() + " (" + type.Name + ")");
				return o;
			}
			if (typeof(UnityEventBase).IsAssignableFrom(type))
			{
				UnityEventBase ev = (UnityEventBase)(current ?? Activator.CreateInstance(type, true));
				foreach (JsonElement call in v.EnumerateArray()) AddCall(ev, call, root);
				return ev;
			}
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
			if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type);
			if (type == typeof(Vector2)) return new Vector2(F(v, 0, 0), F(v, 1, 0));
			if (type == typeof(Vector3)) return new Vector3(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
			if (type == typeof(Quaternion)) return Quaternion.Euler(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
			if (type == typeof(Color)) return new Color(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 1));
			if (type == typeof(Rect)) return new Rect(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 0));
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, et, root, null));
				if (!type.IsArray) return list;
				Array arr = Array.CreateInstance(et, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			if (type == typeof(object))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? (object)v.GetBoolean() : v.GetDouble();
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = current ?? Activator.CreateInstance(type, true);
				foreach (JsonProperty p in v.EnumerateObject()) SetMember(o, p.Name, p.Value, root);
				return o;
			}
			throw new Exception("cannot read " + v.GetRawText() + " as " + type.Name);
		}

		static void AddCall(UnityEventBase ev, JsonElement call, GameObject root)
		{
			JsonElement v;
			string path = call.TryGetProperty("target", out v) ? v.GetString() : "";
			string method = call.GetProperty("method").GetString();
			Transform t = root._transform.Find(path);
			if (t == null) throw new Exception("no object at " + path);
			Component target = null;
			if (call.TryGetProperty("component", out v)) target = t._go.GetComponent(ResolveType(v.GetString()));
			else foreach (Component c in t._go._components) if (EngineHost.FindMethod(c.GetType(), method) != null) { target = c; break; }
			MethodInfo m = target == null ? null : EngineHost.FindMethod(target.GetType(), method);
			if (m == null) throw new Exception("no method " + method + " at '" + path + "'");
			bool hasArg = call.TryGetProperty("arg", out v);
			ParameterInfo[] ps = m.GetParameters();
			ev.AddPersistent(target, method, hasArg, hasArg && ps.Length == 1 ? Convert(v, ps[0].ParameterType, root, null) : null);
		}
	}
}
