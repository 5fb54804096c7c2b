using System.Collections.Generic;
using ni.game.spots;
using ni.utils.str;

namespace ni.animation.mesh
{
	/// <summary>
	/// An animator's data: its size and scale, its sequences (frames and frames a second), the one
	/// it starts with, how many camera angles it has, and its dots.
	/// </summary>
	public class AnimationTimings
	{
		public class Sequence
		{
			public int frames;
			public int fps;
		}

		public float width = 1f;
		public float height = 1f;
		public float widthScale = 1f;
		public float heightScale = 1f;
		public Str defaultSequence;
		public int cameras = 1;
		public readonly Dictionary<Str, Sequence> sequences = new Dictionary<Str, Sequence>();
		public readonly List<Dot> dots = new List<Dot>();
	}
}
