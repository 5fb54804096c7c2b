using System.Collections.Generic;
using UnityEngine;

namespace ni.sound
{
	/// <summary>
	/// Plays sounds by name, each on an AudioSource of the "Sounds" object.
	/// </summary>
	public class SoundManager
	{
		private GameObject mySounds;

		/// <summary>Starts the named sound; channel and stream are the sound system's routing hints.</summary>
		public AudioSource playSound(string name, bool loop, int channel = 8, bool stream = false)
		{
			if (mySounds == null)
				mySounds = new GameObject("Sounds");
			AudioSource source = mySounds.AddComponent<AudioSource>();
			source.clip = AudioClip.Create(name, 0, 1, 44100, stream);
			source.loop = loop;
			source.Play();
			return source;
		}

		public void stopAllSounds()
		{
			if (mySounds == null)
				return;
			foreach (AudioSource source in mySounds.GetComponents<AudioSource>())
				source.Stop();
		}

		/// <summary>Drops the stopped sources.</summary>
		public void releaseSounds()
		{
			if (mySounds == null)
				return;
			foreach (AudioSource source in mySounds.GetComponents<AudioSource>())
				if (!source.isPlaying)
					Object.DestroyImmediate(source);
		}
	}
}
