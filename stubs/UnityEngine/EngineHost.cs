// Stand-in for the Unity engine: the player loop and the host API (frames, scenes, pointer, reset) used by start/ and tests/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly List<Component> _ticking = new List<Component>();      // components with Start/Update/LateUpdate
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> _doomed = new List<KeyValuePair<Object, double>>();
		static readonly List<string> _sceneNames = new List<string>();
		static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string _sceneName;
		internal static int _sceneIndex = -1;
		static string _pendingScene;
		static AsyncOperation _pendingOp;
		static bool _inEndOfFrame;

		// ---- host API ----
		public static void Reset(string prefsFolder)
		{
			// Again for objects made while destroying (an OnDestroy or OnDisable that starts a tween makes its updater).
			while (_roots.Count > 0) foreach (GameObject go in _roots.ToArray()) DestroyNow(go);
			_roots.Clear(); _ticking.Clear(); _coroutines.Clear(); _doomed.Clear();
			_sceneName = null; _sceneIndex = -1; _pendingScene = null; _pendingOp = null;
			Camera.ClearAll();
			Resources.ClearCache();
			Time.Reset();
			Input.Clear();
			Random.InitState(0);
			if (prefsFolder != null) PlayerPrefs.SetFolder(prefsFolder);
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!_sceneNames.Contains(name)) _sceneNames.Add(name);
			_builders[name] = build;
		}

		public static void LoadScene(string name) { LoadSceneNow(name); Frame(); }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		// Each frame counts its game time, or its real time while timeScale is 0 (so a pause cannot hang the host).
		public static void RunSeconds(float s)
		{
			for (double left = s - 1e-6; left > 0; )
			{
				left -= Time.timeScale > 0f ? Time.deltaTime : Time.Step;
				Frame();
			}
		}

		public static void PointerDown(Vector3 world) { Input.mousePosition = ToScreen(world); Input._held[0] = true; Input._down[0] = true; }
		public static void PointerMove(Vector3 world) { Input.mousePosition = ToScreen(world); }
		public static void PointerUp(Vector3 world) { Input.mousePosition = ToScreen(world); Input._held[0] = false; Input._up[0] = true; }
		static Vector3 ToScreen(Vector3 world)
		{
			Camera cam = Camera.main;
			Vector3 s = cam != null ? cam.WorldToScreenPoint(world) : world;
			return new Vector3(s.x, s.y, 0f);
		}
		public static void SetTouches(params Vector2[] screen)
		{
			List<Touch> old = new List<Touch>(Input._touches);
			Input._touches.Clear();
			for (int i = 0; i < screen.Length; i++)
			{
				Touch t = new Touch { position = screen[i] };
				if (i < old.Count) t.deltaPosition = screen[i] - old[i].position;
				Input._touches.Add(t);
			}
		}

		// The active object at a hierarchy path "Root/child/child"; "name#2" is the third active
		// child of that name (list items share one name).
		public static GameObject Find(string path)
		{
			List<Transform> level = new List<Transform>();
			foreach (GameObject root in _roots) level.Add(root._transform);
			Transform found = null;
			foreach (string part in path.Split('/'))
			{
				int hash = part.LastIndexOf('#'), index = 0;
				string name = hash < 0 ? part : part.Substring(0, hash);
				if (hash >= 0) index = int.Parse(part.Substring(hash + 1));
				found = null;
				foreach (Transform t in level)
					if (t._go.name == name && t._go.activeInHierarchy && index-- == 0) { found = t; break; }
				if (found == null) return null;
				level = found._children;
			}
			return found._go;
		}

		// Sends OnApplicationPause(paused) to the MonoBehaviours of all active objects.
		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }

		// ---- the frame ----
		// Destroy takes effect at the end of the frame; what a scene load's Awake destroyed goes before any Start.
		static void DestroyDoomed()
		{
			for (int i = 0; i < _doomed.Count; i++)
				if (_doomed[i].Value <= Time._time + 1e-6) { Object o = _doomed[i].Key; _doomed.RemoveAt(i--); if (o) DestroyNow(o); }
		}

		public static void Frame()
		{
			DestroyDoomed();
			Time._frameCount++;
			// Real time also advances by one fixed step per frame, so realtimeSinceStartup follows
			// the simulated frames instead of a clock, unlike Unity.
			Time._real += Time.Step;
			Time._time += Time.deltaTime;

			foreach (Component c in _ticking.ToArray())
				if (c._running && !c._started)
				{
					c._started = true;
					object r = Call(c, "Start", null);
					if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
				}
			SendClick();
			Tick("Update");
			RunCoroutines();
			Tick("LateUpdate");

			_inEndOfFrame = true;
			RunCoroutines();
			_inEndOfFrame = false;

			DestroyDoomed();
			if (_pendingScene != null)
			{
				string name = _pendingScene; AsyncOperation op = _pendingOp;
				_pendingScene = null; _pendingOp = null;
				// A requested scene loads at the end of the frame that requested it, and its
				// AsyncOperation is done at once; Unity's asynchronous loads can take several
				// frames.
				LoadSceneNow(name);
				if (op != null) op._done = true;
			}
			Input.EndFrame();
			_ticking.RemoveAll(c => c._destroyed);
			_coroutines.RemoveAll(c => c._done);
		}

		static void Tick(string method)
		{
			foreach (Component c in _ticking.ToArray())
				if (c._running && c._started && !c._destroyed) Call(c, method, null);
		}

		// ---- scenes ----
		internal static void RequestScene(string name, AsyncOperation op) { _pendingScene = name; _pendingOp = op; }

		static void LoadSceneNow(string name)
		{
			Action build;
			if (!_builders.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered"); return; }
			foreach (GameObject go in _roots.ToArray()) if (!go._dontDestroy) DestroyNow(go);
			List<GameObject> survivors = new List<GameObject>(_roots);
			_sceneName = name;
			_sceneIndex = _sceneNames.IndexOf(name);
			
			build();
			// OnLevelWasLoaded goes only to active scripts that survived the load, not to the
			// objects the new scene's builder made; Unity sends it to those too.
			foreach (GameObject go in survivors)
				if (go)
					foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false))
						CallMessage(c, "OnLevelWasLoaded", _sceneIndex);
		}

		static void SendToAll(string method, object arg)
		{
			foreach (GameObject go in _roots.ToArray())
				foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false))
					CallMessage(c, method, arg);
		}

		// ---- life cycle ----
		static readonly string[] _tickNames = { "Start", "Update", "LateUpdate" };

		internal static void Register(Component c, bool activeNow)
		{
			foreach (string n in _tickNames)
				if (FindMethod(c.GetType(), n) != null) { _ticking.Add(c); break; }
			if (activeNow) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c._destroyed || !c._go.activeInHierarchy) return;
			if (!c._awoken) { c._awoken = true; Call(c, "Awake", null); }
			if (!c._running && c.IsEnabled && !c._destroyed && c._go.activeInHierarchy) { c._running = true; Call(c, "OnEnable", null); }
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray()) if (go.activeInHierarchy) Wake(c);
			foreach (Transform t in go._transform._children.ToArray()) if (t._go.activeInHierarchy) Activate(t._go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
				if (c._running)
				{
					c._running = false;
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
					Call(c, "OnDisable", null);
				}
			foreach (Transform t in go._transform._children.ToArray()) Deactivate(t._go);
		}

		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if ((object)b._go == null || b._destroyed || !b._go.activeInHierarchy) return;
			if (b.IsEnabled) Wake(b);
			else if (b._running) { b._running = false; Call(b, "OnDisable", null); }
		}

		// A cloned or built tree enters the scene: registered, a root if it has no parent, woken if active.
		internal static void Enter(GameObject root)
		{
			MarkLive(root);
			if ((object)root._transform._parent == null) _roots.Add(root);
			if (root.activeInHierarchy) Activate(root);
		}
		static void MarkLive(GameObject go)
		{
			go._template = false;
			foreach (Component c in go._components) Register(c, false);
			foreach (Transform t in go._transform._children) MarkLive(t._go);
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object o, float t)
		{
			GameObject g = o as GameObject ?? (o is Component ? ((Component)o)._go : null);
			if (g != null && g._template) { Debug.LogError("Destroying assets is not permitted: " + o.name); return; }
			_doomed.Add(new KeyValuePair<Object, double>(o, Time._time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (o._destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				Transform p = go._transform._parent;
				if (p != null) p._children.Remove(go._transform); else _roots.Remove(go);
				go._transform._parent = null;
				Kill(go, false);
				Kill(go, true);
				return;
			}
			Component c = o as Component;
			if (c is Transform) { DestroyNow(c._go); return; }
			if (c != null)
			{
				if (c._running) { c._running = false; if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c); Call(c, "OnDisable", null); }
				if (c._awoken) Call(c, "OnDestroy", null);
				c._destroyed = true;
				c._go._components.Remove(c);
				return;
			}
			o._destroyed = true;
		}

		// First pass: OnDestroy (the objects are still alive then); second pass: gone.
		static void Kill(GameObject go, bool mark)
		{
			if (mark) go._destroyed = true;
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
				if (mark) c._destroyed = true;
				else if (c._awoken && !c._destroyed) { c._awoken = false; Call(c, "OnDestroy", null); }
			}
			foreach (Transform t in go._transform._children.ToArray()) Kill(t._go, mark);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { _owner = owner };
			co._stack.Push(routine);
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in _coroutines)
				if (co._owner == (object)owner)
					co._done = true;
		}

		static void Step(Coroutine co)
		{
			while (!co._done)
			{
				IEnumerator top = co._stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { co._done = true; Debug.LogException(e); return; }
				if (co._done) return;
				if (!moved)
				{
					co._stack.Pop();
					if (co._stack.Count == 0)
					{
						co._done = true;
						foreach (Coroutine w in _coroutines.ToArray()) if (w._wait == co && !w._done) Step(w);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co._stack.Push((IEnumerator)y); continue; }
				co._wait = y;
				if (y is WaitForSeconds) co._until = Time._time + ((WaitForSeconds)y).m_Seconds;
				else co._until = Time._frameCount + (_inEndOfFrame || !(y is WaitForEndOfFrame) ? 1 : 0);
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done) continue;
				if (!co._owner || !co._owner._go.activeInHierarchy) { co._done = true; continue; }
				object w = co._wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = _inEndOfFrame && Time._frameCount >= co._until;
				else if (_inEndOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time._time + 1e-6 >= co._until;
				else if (w is Coroutine) ready = ((Coroutine)w)._done;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w)._done;
				else ready = Time._frameCount >= co._until;
				if (ready) Step(co);
			}
		}

		// ---- reflection ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = (type, name);
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
			_methods[key] = m;
			return m;
		}

		static object Call(Component c, string method, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), method);
			if (m == null) return null;
			return Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { arg });
		}

		internal static bool CallMessage(Component c, string method, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), method);
			if (m == null) return false;
			Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { arg });
			return true;
		}

		// Calls a script method; an exception is logged and the frame goes on, as in Unity.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
		}
	}
}
