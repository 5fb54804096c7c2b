using System.Collections.Generic;
using C;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.core
{
	/// <summary>
	/// The game's data (Config/dataModel): per level its start values, three-star time, weather and
	/// strings. readData reads the levels out of the loaded file once.
	/// </summary>
	public class DataModel : IUnSerializable
	{
		private JsonSerializer myData;
		private Dictionary<int, LevelData> myLevelData;
		private Dictionary<int, KeyedMap<Str, Str>> myLevelStrings;

		public virtual void unSerialize(JsonSerializer serializer)
		{
			myData = serializer;
			myLevelData = null;
			myLevelStrings = null;
		}

		public void readData()
		{
			if (myLevelData != null)
				return;
			myLevelData = new Dictionary<int, LevelData>();
			myLevelStrings = new Dictionary<int, KeyedMap<Str, Str>>();
			JsonSerializer.Array levels = myData.getArray("levels");
			for (int i = 0; levels != null && i < levels.size(); i++)
			{
				JsonSerializer level = levels.getItem(i);
				int number = level.getInt("level", 0);
				LevelData data = new LevelData(level.getInt("threeStarsTime", 60));
				JsonSerializer startValues = level.getObject("startValues");
				if (startValues != null)
					foreach (string name in startValues.getKeys())
						data.addVariable(new Variable(Str.create(name), startValues.getFloat(name, 0f)));
				JsonSerializer weather = level.getObject("weather");
				if (weather != null)
				{
					data.Weather = weather.getString("type", "");
					data.WeatherAnimator = weather.getString("animator", "");
					data.WeatherSequence = weather.getString("sequence", "");
					data.WeatherStartSizeX = weather.getFloat("startSizeX", 1f);
					data.WeatherStartSizeY = weather.getFloat("startSizeY", 1f);
					data.WeatherParticleAngle = weather.getFloat("particleAngle", 0f);
					data.WeatherAngle = weather.getFloat("angle", 0f);
					data.WeatherIntensity = weather.getFloat("intensity", 0f);
					data.WeatherSpeed = weather.getFloat("speed", 0f);
					data.IsLightning = weather.getBool("lightning", false);
				}
				myLevelData[number] = data;
				KeyedMap<Str, Str> strings = new KeyedMap<Str, Str>();
				JsonSerializer levelStrings = level.getObject("strings");
				if (levelStrings != null)
					foreach (string key in levelStrings.getKeys())
						strings.set(Str.create(key), levelStrings.getStr(key));
				myLevelStrings[number] = strings;
			}
		}

		/// <summary>The screen the game starts with ("startLevel"); null when the data names none.</summary>
		public Str getStartLevel()
		{
			return myData.getStr("startLevel", null);
		}

		/// <summary>The resource's place in the order resources are shown in ("resourceOrder"); -1 when it has none.</summary>
		public int getResourceOrder(Str resourceName)
		{
			JsonSerializer.Array order = myData.getArray("resourceOrder");
			for (int i = 0; order != null && i < order.size(); i++)
				if (order.getValue(i) == resourceName.String)
					return i;
			return -1;
		}

		/// <summary>The resources in the order they are shown in ("resourceOrder").</summary>
		public Str[] getResourcesOrder()
		{
			JsonSerializer.Array order = myData.getArray("resourceOrder");
			Str[] names = new Str[order == null ? 0 : order.size()];
			for (int i = 0; i < names.Length; i++)
				names[i] = Str.create(order.getValue(i));
			return names;
		}

		/// <summary>The level's strings, or null for a level the model lacks.</summary>
		public KeyedMap<Str, Str> getLevelStrings(int levelNumber)
		{
			KeyedMap<Str, Str> strings;
			return myLevelStrings.TryGetValue(levelNumber, out strings) ? strings : null;
		}

		/// <summary>The level's data, or null for a level the model lacks.</summary>
		public LevelData getLevelData(int levelNumber)
		{
			LevelData data;
			return myLevelData.TryGetValue(levelNumber, out data) ? data : null;
		}
	}
}
