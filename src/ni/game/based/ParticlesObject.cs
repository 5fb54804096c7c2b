using ni.utils.str;

namespace ni.game.based
{
	/// <summary>
	/// A particle effect: particles of an animator's sequence, emitted with a start size, an angle, an
	/// intensity (particles a second) and a speed. It keeps its state and draws nothing.
	/// </summary>
	public class ParticlesObject : BaseObject
	{
		public Str animator;
		public Str sequence;
		public float startSizeX;
		public float startSizeY;
		public float angle;
		public float intensity;
		public float speed;
		/// <summary>A looping effect keeps emitting; when loop is turned off the particles out finish and no more come.</summary>
		public bool loop;
		private bool myIsPlaying;

		public bool isPlaying()
		{
			return myIsPlaying;
		}

		public void play()
		{
			myIsPlaying = true;
		}

		public void stop()
		{
			myIsPlaying = false;
		}
	}
}
