// Stand-in for the Unity engine: EventTrigger, the inspector component that forwards pointer events to persistent calls.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Forwards only begin-drag events to the callbacks of entries with that ID, unlike Unity's
	/// EventTrigger, which handles every pointer event type.
	/// </summary>
	public class BaseEventData { }

	public enum EventTriggerType { BeginDrag = 13 }

	public class EventTrigger : MonoBehaviour, IBeginDragHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.BeginDrag;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void fire(EventTriggerType id, BaseEventData e)
		{
			foreach (Entry t in triggers) if (t.eventID == id) t.callback.Invoke(e);
		}

		public void OnBeginDrag(PointerEventData e) { fire(EventTriggerType.BeginDrag, e); }
	}
}
