/*
 * Eased progress for a linear progress t from 0 to 1; each curve maps 0 to 0 and 1 to 1.
 */
namespace App.Settings
{
	public static class EasingFunctions
	{
		public static float linear(float t)
		{
			return t;
		}

		/// <summary>Slow at the start.</summary>
		public static float easeIn(float t)
		{
			return t * t;
		}

		/// <summary>Slow at the end.</summary>
		public static float easeOut(float t)
		{
			return 1f - (1f - t) * (1f - t);
		}

		public static float easeOutCubic(float t)
		{
			float rest = 1f - t;
			// t = 0.5 gives 1 - 0.125 = 0.875.
			return 1f - rest * rest * rest;
		}
	}
}
