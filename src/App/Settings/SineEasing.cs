using System;

namespace App.Settings
{
	public static class SineEasing
	{
		public static float easeOut(float t)
		{
			return (float)Math.Sin(t * Math.PI / 2);
		}
	}
}
