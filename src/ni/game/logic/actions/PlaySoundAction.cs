using System.Collections.Generic;
using App.Settings;
using Behaviours;
using Synchronization;
using UnityEngine;

namespace ni.game.logic.actions
{
	/// <summary>
	/// The sounds an entity makes, each under a label: one plays a number of times with a delay
	/// between them, or on and on (count 0) until it is stopped.
	/// </summary>
	public static class PlaySoundAction
	{
		private class Playing
		{
			public AudioSource source;
			public ScheduledJob job;
		}

		private static readonly Dictionary<KeyValuePair<GameEntity, string>, Playing> mySounds = new Dictionary<KeyValuePair<GameEntity, string>, Playing>();

		/// <summary>Plays the sound for the entity under the label (the one it played there before stops): count times, delay milliseconds apart, or on and on for 0.</summary>
		public static void processAudioSource(GameEntity entity, string soundPath, int count, int delay, string label, int channel)
		{
			stopAudioSource(entity, label);
			Playing playing = new Playing();
			mySounds[new KeyValuePair<GameEntity, string>(entity, label)] = playing;
			playing.source = GameContext.soundManager.playSound(soundPath, count == 0, channel);
			if (count > 1)
				playing.job = GameContext.gameplayJobManager.schedule(delay, () => playing.source = GameContext.soundManager.playSound(soundPath, false, channel), "sound " + label, true, count - 1);
		}

		/// <summary>Stops the entity's sound of the label.</summary>
		public static void stopAudioSource(GameEntity entity, string label)
		{
			KeyValuePair<GameEntity, string> key = new KeyValuePair<GameEntity, string>(entity, label);
			Playing playing;
			if (!mySounds.TryGetValue(key, out playing))
				return;
			mySounds.Remove(key);
			GameContext.gameplayJobManager.cancel(playing.job);
			if (playing.source != null)
				playing.source.Stop();
		}
	}
}
