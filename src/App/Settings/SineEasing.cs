/*
 * Sine curves easing progress 0 to 1 onto 0 to 1; easeInOut is slow at both ends.
 */
using System;

namespace App.Settings
{
	public static class SineEasing
	{
		public static float easeOut(float t)
		{
			return (float)Math.Sin(t * Math.PI / 2);
		}

		public static float easeInOut(float t)
		{
			return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
		}
	}
}
