// Stand-in for Unity's engine: AudioSource (not the real engine). Plays nothing; keeps its state.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f;

		bool playing;
		float started;

		/// <summary>True from Play until Stop (clips have no length here).</summary>
		public bool isPlaying { get { return playing; } }

		/// <summary>Seconds since Play while playing, else 0.</summary>
		public float time { get { return playing ? Time.time - started : 0f; } }

		public void Play()
		{
			playing = true;
			started = Time.time;
		}

		public void Stop() { playing = false; }
	}
}
