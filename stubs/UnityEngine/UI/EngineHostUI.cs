// Stand-in for the Unity engine: host API for the UI (Press = what a tap on a UI object does, Dump = the screen as text).
using System;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Taps the active object at path as the engine makes of a touch: the pointer goes down on it in one frame,
		// then is released and the click sent (Button.onClick, Toggle flip, other click handlers) in the next,
		// inside that frame before its Updates; the object is under the pointer in both frames.
		public static bool Press(string path) { return PointAt(path, false); }

		// Starts a drag on the active object at path: the pointer goes down on it and its begin-drag
		// handlers run; PointerMove and PointerUp at world points go on with the drag.
		public static bool Drag(string path) { return PointAt(path, true); }

		static Action _click;

		static bool PointAt(string path, bool drag)
		{
			GameObject go = Find(path);
			if (go == null || !go.activeInHierarchy) return false;
			Selectable sel = go.GetComponent<Selectable>();
			if (sel != null && !sel.IsInteractable()) return false;
			Canvas canvas = null;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
				GraphicRaycaster r = t.GetComponent<GraphicRaycaster>();
				if (r != null && !r.enabled) return false;
				if (canvas == null) canvas = t.GetComponent<Canvas>();
			}
			EventSystem._pointerTarget = go;
			EventSystem._pointerFrame = Time.frameCount + (drag ? 1 : 2);
			Camera cam = canvas != null ? canvas.worldCamera : null;
			PointerEventData e = new PointerEventData(EventSystem.current);
			e.position = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
			e.pointerCurrentRaycast = new RaycastResult { gameObject = go };
			MonoBehaviour[] all = go.GetComponents<MonoBehaviour>();
			Input.mousePosition = e.position; Input._held[0] = true; Input._down[0] = true;
			if (drag)
			{
				foreach (MonoBehaviour m in all) if (m is IBeginDragHandler && Live(m)) ((IBeginDragHandler)m).OnBeginDrag(e);
				return true;
			}
			Frame();
			Input._held[0] = false; Input._up[0] = true;
			_click = () => { foreach (MonoBehaviour m in all) if (m is IPointerClickHandler && Live(m)) ((IPointerClickHandler)m).OnPointerClick(e); };
			Frame();
			return true;
		}

		// The click of a press, sent in the frame of its release.
		static void SendClick()
		{
			Action click = _click;
			_click = null;
			if (click != null) click();
		}

		static bool Live(MonoBehaviour m) { return m != null && m.enabled && m.gameObject.activeInHierarchy; }

		// One line per active object, two spaces per level: name, "text" of a Text, <sprite> and [fill f] of a
		// shown Image, [alpha a] of a CanvasGroup, [on]/[off] of a Toggle, then [off] when a Button or Toggle
		// is not interactable.
		public static string Dump()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in _roots.ToArray()) Dump(root.transform, 0, sb);
			return sb.ToString();
		}

		static void Dump(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			sb.Append(' ', depth * 2).Append(t.name);
			if (depth == 0 && t.position != Vector3.zero) sb.Append(" @").Append(t.position.x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(',').Append(t.position.y.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			Text txt = t.GetComponent<Text>();
			if (txt != null && txt.enabled) sb.Append(" \"").Append(txt.text.Replace("\n", "\\n")).Append('"');
			Image img = t.GetComponent<Image>();
			if (img != null && img.enabled && img.sprite != null) sb.Append(" <").Append(img.sprite.name).Append('>');
			if (img != null && img.enabled && img.fillAmount < 1f) sb.Append(" [fill ").Append(img.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
			CanvasGroup cg = t.GetComponent<CanvasGroup>();
			if (cg != null && cg.alpha < 1f) sb.Append(" [alpha ").Append(cg.alpha.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
			Toggle tg = t.GetComponent<Toggle>();
			if (tg != null) sb.Append(tg.isOn ? " [on]" : " [off]");
			Selectable sel = t.GetComponent<Selectable>();
			if (sel != null && !sel.IsInteractable()) sb.Append(" [off]");
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1, sb);
		}
	}
}
