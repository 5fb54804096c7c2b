using ni.serialization;
using ni.utils.str;

namespace App.Settings
{
	/// <summary>
	/// The build's settings, read from Config/featureFlags.
	/// </summary>
	public static class FeatureFlags
	{
		private static JsonSerializer mySettings = JsonSerializer.createFromTextFile(Str.create("Config/featureFlags"), true);

		internal static JsonSerializer settings
		{
			get { return mySettings; }
		}

		/// <summary>Whether the game runs on a phone or tablet.</summary>
		public static bool isMobilePlatform()
		{
			return mySettings.getBool("mobile", false);
		}

		public static bool isCheatsAvailable()
		{
			return mySettings.getBool("cheats", false);
		}

		/// <summary>How many entity layers a level has.</summary>
		public static int getLayersCount()
		{
			return mySettings.getInt("layersCount", 4);
		}

		/// <summary>The two-star time is the three-star time times (1 + this factor).</summary>
		public static float getTwoStarsTimeFactor()
		{
			return mySettings.getFloat("twoStarsTimeFactor", 0.5f);
		}

		/// <summary>The one-star time adds this factor of the three-star time to the two-star time.</summary>
		public static float getOneStarTimeFactor()
		{
			return mySettings.getFloat("oneStarTimeFactor", 0.5f);
		}

		public static float getLevelTimeMultiplier()
		{
			return mySettings.getFloat("levelTimeMultiplier", 1f);
		}

		/// <summary>How many main levels there are (levelsCount); the extra levels come after them.</summary>
		public static int aR()
		{
			return mySettings.getInt("levelsCount", 3);
		}

		/// <summary>How many extra levels there are (extraLevelsCount).</summary>
		public static int ad()
		{
			return mySettings.getInt("extraLevelsCount", 0);
		}

		/// <summary>With af(), the level guide pages past the first level not yet passed (openAllLevels).</summary>
		public static bool a()
		{
			return mySettings.getBool("openAllLevels", false);
		}

		/// <summary>With a(), the level guide pages past the first level not yet passed (openAllGuides).</summary>
		public static bool af()
		{
			return mySettings.getBool("openAllGuides", false);
		}

		/// <summary>The collector's edition, with the extra content.</summary>
		public static bool isExtra()
		{
			return mySettings.getBool("extra", false);
		}
	}
}
