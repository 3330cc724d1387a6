// Stand-in for UnityEngine.AudioSource: no sound; playing until the clip's length has passed (from Time.time) unless it loops.
// As in Unity, a PlayOneShot does not make the source playing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[System.NonSerialized] bool m_Playing;
		[System.NonSerialized] float m_Start;

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || Time.time - m_Start < clip.length); }
		}

		public void Play() { m_Playing = true; m_Start = Time.time; }
		public void Stop() { m_Playing = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
