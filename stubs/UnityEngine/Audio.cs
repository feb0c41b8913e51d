// Stands in for Unity's audio: clips and sources keep their state, one-shot sounds are logged (nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public int priority = 128;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			Debug.Log(string.Format("AudioSource {0}: PlayOneShot {1} volume {2}", name, clip != null ? clip.name : "null", volume * volumeScale));
		}
	}
}
