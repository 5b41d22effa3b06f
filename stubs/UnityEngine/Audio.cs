// Stand-in for the Unity engine (not Unity's code): audio as plain state (AudioClip, AudioSource,
// AudioListener). Nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }	// stand-in only
	}

	/// <summary>Plays its clip until stopped (clips here have no length).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>As in Unity, a source with no clip, or disabled, or in an inactive object does not play.</summary>
		public void Play() { isPlaying = clip != null && enabled && gameObject.activeInHierarchy; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		static AudioListener() { Host.resetting += () => { volume = 1f; pause = false; }; }

		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
