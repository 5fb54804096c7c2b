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

		/// <summary>The animator the level editor lays over the level as its guide (editorGuideAnimator).</summary>
		public static Str getEditorGuideAnimator()
		{
			return mySettings.getStr("editorGuideAnimator", Str.create("editorguide"));
		}

		/// <summary>The picture of the level editor's border (editorBorderTexture).</summary>
		public static Str getEditorBorderTexture()
		{
			return mySettings.getStr("editorBorderTexture", Str.create("editorborder"));
		}

		/// <summary>The size of one tile of the level editor's border (editorBorderTileSize).</summary>
		public static float getEditorBorderTileSize()
		{
			return mySettings.getFloat("editorBorderTileSize", 1f);
		}

		/// <summary>How wide the level editor's border is (editorBorderWidth).</summary>
		public static float getEditorBorderWidth()
		{
			return mySettings.getFloat("editorBorderWidth", 0.2f);
		}

		/// <summary>The layout of the window the level editor tells a failed save in (editorInfoWindowPath).</summary>
		public static Str getEditorInfoWindowPath()
		{
			return mySettings.getStr("editorInfoWindowPath", Str.create("Data/Windows/infoWindow"));
		}

		/// <summary>How much narrower a small selector is than its object (smallSelectorScaleX).</summary>
		public static float getSmallSelectorScaleX()
		{
			return mySettings.getFloat("smallSelectorScaleX", 0.5f);
		}

		/// <summary>How much lower a small selector is than its object (smallSelectorScaleY).</summary>
		public static float getSmallSelectorScaleY()
		{
			return mySettings.getFloat("smallSelectorScaleY", 0.5f);
		}

		/// <summary>How many bonus levels come between the main and the extra levels (bonusLevelsCount).</summary>
		public static int getBonusLevelsCount()
		{
			return mySettings.getInt("bonusLevelsCount", 0);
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
		public static int getLevelsCount()
		{
			return mySettings.getInt("levelsCount", 3);
		}

		/// <summary>How many extra levels there are (extraLevelsCount).</summary>
		public static int getExtraLevelsCount()
		{
			return mySettings.getInt("extraLevelsCount", 0);
		}

		/// <summary>With isOpenAllGuides(), the level guide pages past the first level not yet passed (openAllLevels).</summary>
		public static bool isOpenAllLevels()
		{
			return mySettings.getBool("openAllLevels", false);
		}

		/// <summary>With isOpenAllLevels(), the level guide pages past the first level not yet passed (openAllGuides).</summary>
		public static bool isOpenAllGuides()
		{
			return mySettings.getBool("openAllGuides", false);
		}

		/// <summary>The debug build: cheats, logs and the start level. (debugMode)</summary>
		public static bool isDebugMode()
		{
			return mySettings.getBool("debugMode", false);
		}

		/// <summary>In debug mode, the level the game goes to once the main menu is up; -1 for none. (startLevel)</summary>
		public static int getStartLevel()
		{
			return mySettings.getInt("startLevel", -1);
		}

		/// <summary>The language of the strings (Config/Strings/&lt;language&gt;). (defaultLanguage)</summary>
		public static string getDefaultLanguage()
		{
			return mySettings.getString("defaultLanguage", "en");
		}

		/// <summary>Names the lock that keeps a second copy of the game from running. (mutexName)</summary>
		public static string getMutexName()
		{
			return mySettings.getString("mutexName", "Program");
		}

		/// <summary>The window's caption (a string key). (strApplicationCaption)</summary>
		public static Str getStrApplicationCaption()
		{
			return mySettings.getStr("strApplicationCaption", Str.create(""));
		}

		/// <summary>The window's title (a string key). (strApplicationTitle)</summary>
		public static Str getStrApplicationTitle()
		{
			return mySettings.getStr("strApplicationTitle", Str.create(""));
		}

		/// <summary>Added to the title of a build. (strBuildPostfix)</summary>
		public static string getStrBuildPostfix()
		{
			return mySettings.getString("strBuildPostfix", "");
		}

		/// <summary>Added to the title in scene configuration mode. (strDebugPostfix)</summary>
		public static string getStrDebugPostfix()
		{
			return mySettings.getString("strDebugPostfix", "");
		}

		/// <summary>Starts with the configured level in place of the start screen. (sceneConfigurationMode)</summary>
		public static bool isSceneConfigurationMode()
		{
			return mySettings.getBool("sceneConfigurationMode", false);
		}

		/// <summary>The level scene configuration mode starts with. (levelForSceneConfigurationMode)</summary>
		public static Str getLevelForSceneConfigurationMode()
		{
			return mySettings.getStr("levelForSceneConfigurationMode", Str.create(""));
		}

		/// <summary>Whether the first splash shows. (showSplash)</summary>
		public static bool isShowSplash()
		{
			return mySettings.getBool("showSplash", false);
		}

		public static bool isShowSplash2()
		{
			return mySettings.getBool("showSplash2", false);
		}

		public static bool isShowSplash3()
		{
			return mySettings.getBool("showSplash3", false);
		}

		public static bool isShowSplash4()
		{
			return mySettings.getBool("showSplash4", false);
		}

		public static Str getFirstSplashImage()
		{
			return mySettings.getStr("firstSplashImage", Str.create(""));
		}

		public static Str getSecondSplashImage()
		{
			return mySettings.getStr("secondSplashImage", Str.create(""));
		}

		public static Str getThirdSplashImage()
		{
			return mySettings.getStr("thirdSplashImage", Str.create(""));
		}

		public static Str getFourthSplashImage()
		{
			return mySettings.getStr("fourthSplashImage", Str.create(""));
		}

		/// <summary>How long a splash shows, in milliseconds. (startupWaitTime)</summary>
		public static float getStartupWaitTime()
		{
			return mySettings.getFloat("startupWaitTime", 3000f);
		}

		public static bool isDebugStatsShown()
		{
			return mySettings.getBool("debugStatsShown", false);
		}

		/// <summary>The saturation the camera's filter gives the picture; 0 for no filter. (cameraSaturationFilter)</summary>
		public static float getCameraSaturationFilter()
		{
			return mySettings.getFloat("cameraSaturationFilter", 0f);
		}

		public static int getVSyncCount()
		{
			return mySettings.getInt("vSyncCount", 1);
		}

		/// <summary>The frame rate asked for when vSync is off. (targetFrameRate)</summary>
		public static int getTargetFrameRate()
		{
			return mySettings.getInt("targetFrameRate", 60);
		}

		/// <summary>The collector's menus and pause box. (levelsCollectorMode)</summary>
		public static bool isLevelsCollectorMode()
		{
			return mySettings.getBool("levelsCollectorMode", false);
		}

		public static bool isTablet()
		{
			return mySettings.getBool("tablet", false);
		}

		/// <summary>The layout of the yes/no window. (confirmationWindowPath)</summary>
		public static Str getConfirmationWindowPath()
		{
			return mySettings.getStr("confirmationWindowPath", Str.create("Data/Windows/confirmationWindow"));
		}

		/// <summary>The layout of the window that makes a new player. (createPlayerWindowPath)</summary>
		public static Str getStrCreatePlayerTitle()
		{
			return mySettings.getStr("createPlayerWindowPath", Str.create("Data/Windows/createPlayerWindow"));
		}

		/// <summary>The layout of the window that tells of an error. (errorWindowPath)</summary>
		public static Str getStrErrorTitle()
		{
			return mySettings.getStr("errorWindowPath", Str.create("Data/Windows/infoWindow"));
		}

		/// <summary>The screen the game starts with: the data model's "startLevel".</summary>
		public static Str getStartLevelScene()
		{
			return GameContext.getGame().getGameDataModel().getStartLevel();
		}

		/// <summary>The collector's edition, with the extra content.</summary>
		public static bool isExtra()
		{
			return mySettings.getBool("extra", false);
		}
	}
}
