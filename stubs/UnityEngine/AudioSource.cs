// Stand-in for the Unity engine: a sound player. There is no audio device: a source keeps its clip
// and plays it until it is stopped.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		private bool myPlaying;

		public bool isPlaying
		{
			get { return myPlaying; }
		}

		public void Play()
		{
			myPlaying = true;
		}

		public void Stop()
		{
			myPlaying = false;
		}
	}
}
