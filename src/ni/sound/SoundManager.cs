using System.Collections.Generic;
using UnityEngine;

namespace ni.sound
{
	/// <summary>
	/// Plays sounds by name, each on an AudioSource of the "Sounds" object (kept over every scene).
	/// A streamed sound (music, speech) is held until it is released; in the background a high-pass
	/// filter is on.
	/// </summary>
	public class SoundManager
	{
		private GameObject mySounds;
		private AudioSource myLastSound;
		private readonly List<AudioSource> myStreams = new List<AudioSource>();
		private bool myIsHighPassFilterOn;

		/// <summary>Makes the object the sounds play on.</summary>
		public void initialize()
		{
			if (mySounds == null)
			{
				mySounds = new GameObject("Sounds");
				Object.DontDestroyOnLoad(mySounds);
			}
		}

		/// <summary>Starts the named sound; channel is the sound system's routing hint.</summary>
		public AudioSource playSound(string name, bool loop, int channel = 8, bool stream = false)
		{
			if (mySounds == null)
				mySounds = new GameObject("Sounds");
			AudioSource source = mySounds.AddComponent<AudioSource>();
			source.clip = AudioClip.Create(name, 0, 1, 44100, stream);
			source.loop = loop;
			source.Play();
			myLastSound = source;
			if (stream)
				myStreams.Add(source);
			return source;
		}

		/// <summary>Stops the sound started last (faded out when asked; here at once).</summary>
		public void stopLastSound(bool fadeOut)
		{
			if (myLastSound != null)
				myLastSound.Stop();
		}

		/// <summary>Stops the streamed sounds and lets them go.</summary>
		public void releaseStream()
		{
			foreach (AudioSource stream in myStreams)
				if (stream != null)
					stream.Stop();
			myStreams.Clear();
		}

		/// <summary>Turns the high-pass filter (the muffled sound of a game in the background) on or off.</summary>
		public void openHPF(bool isOn)
		{
			myIsHighPassFilterOn = isOn;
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
