// Stand-in for the Unity engine: Animator (no animation; fires the clip's end event, see clipLength/clipEvent).
namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		// Stand-in inspector fields: clipLength seconds of game time (times speed) after the Animator is
		// enabled or Play is called, clipEvent is called on the object's MonoBehaviours, as an animation event.
		public float clipLength;
		public string clipEvent;
		public float speed = 1f;
		float _left = -1f;

		void OnEnable() { _left = clipLength; }
		public void Play(string stateName) { _left = clipLength; }
		public void SetTrigger(string name) { }

		void Update()
		{
			if (_left < 0f || string.IsNullOrEmpty(clipEvent)) return;
			_left -= Time.deltaTime * speed;
			if (_left > 1e-4f) return;
			_left = -1f;
			foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) EngineHost.CallMessage(m, clipEvent, null);
		}
	}
}
