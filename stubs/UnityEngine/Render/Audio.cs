// Stand-in for the Unity engine: AudioSource and AudioClip (no sound; a source plays for its clip's length in real time).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		float _end = -1f;

		public bool isPlaying { get { return enabled && _end >= 0f && (loop || Time.realtimeSinceStartup < _end); } }
		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { _end = clip == null ? -1f : Time.realtimeSinceStartup + delay + clip.length; }
		public void Pause() { _end = -1f; }
		public void Stop() { _end = -1f; }
	}
}
