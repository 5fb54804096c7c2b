using ni.utils.calc;

namespace ni.core
{
	/// <summary>
	/// A level's data from the data model: its start values (resource name to amount), its
	/// three-star time in seconds and its weather.
	/// </summary>
	public class LevelData : VariablesList
	{
		public readonly int ThreeStarsLevelTime;
		public string Weather;
		public string WeatherAnimator;
		public string WeatherSequence;
		public float WeatherStartSizeX;
		public float WeatherStartSizeY;
		public float WeatherParticleAngle;
		public float WeatherAngle;
		public float WeatherIntensity;
		public float WeatherSpeed;
		public bool IsLightning;

		public LevelData(int threeStarsLevelTime)
		{
			ThreeStarsLevelTime = threeStarsLevelTime;
		}
	}
}
