namespace App.Settings
{
	public static class EasingFunctions
	{
		public static float linear(float t)
		{
			return t;
		}

		public static float easeOutCubic(float t)
		{
			float rest = 1f - t;
			return 1f - rest * rest * rest;
		}
	}
}
