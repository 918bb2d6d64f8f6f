// Stand-in for the Unity engine: EventSystem, PointerEventData, RaycastResult and the pointer handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position;
		public RaycastResult pointerCurrentRaycast;
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		// The UI object the host pressed or dragged (EngineHost.Press/Drag), under the pointer until frame _pointerFrame.
		internal static GameObject _pointerTarget;
		internal static int _pointerFrame;

		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }

		// What lies under the pointer: the object the host is pressing, else nothing.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			if (_pointerTarget != null && _pointerTarget.activeInHierarchy && Time.frameCount <= _pointerFrame)
				raycastResults.Add(new RaycastResult { gameObject = _pointerTarget });
		}
	}
}
