/*
 * Compares GameConfig with appConfig.txt parsed as JSON: each top-level value is checked through
 * the getter its JSON kind picks, then a few named accessors against the keyed getters, then the
 * defaults for unknown keys. NumberText's level mapping and TextAlignment's parsing and
 * registration order are checked separately.
 */
using System.IO;
using System.Text.Json;
using App.Settings;
using Xunit;

namespace Program.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void GameConfigServesEveryValueOfTheFileByKeyAndByAccessor()
		{
			string text = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Config/appConfig.txt"));
			int count = 0;
			foreach (JsonProperty property in JsonDocument.Parse(text).RootElement.EnumerateObject())
			{
				string key = property.Name;
				JsonElement value = property.Value;
				// The kind chooses the getter: strings and booleans by kind, numbers by whether
				// their text holds a dot, so 3.5 goes to GetFloat and 3 to GetInt.
				if (value.ValueKind == JsonValueKind.String)
					Assert.Equal(value.GetString(), GameConfig.GetString(key).String);
				else if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
					Assert.Equal(value.GetBoolean(), GameConfig.GetBool(key));
				else if (value.GetRawText().Contains("."))
					Assert.Equal(value.GetSingle(), GameConfig.GetFloat(key));
				else
					Assert.Equal(value.GetInt32(), GameConfig.GetInt(key));
				count++;
			}
			// The file has 178 top-level keys; adding or removing one changes this count.
			Assert.Equal(178, count);
			Assert.Equal(GameConfig.GetInt("ShopItemsOnPage"), GameConfig.ShopItemsOnPage());
			Assert.Equal(GameConfig.GetFloat("booster_boat_runspeed"), GameConfig.BoosterBoatRunspeed());
			// Same, not Equal: the accessor must give the very string object the keyed lookup
			// does.
			Assert.Same(GameConfig.GetString("WorkerMAName"), GameConfig.WorkerMaName());
			Assert.Equal(GameConfig.GetBool("ShowLevelGuides"), GameConfig.ShowLevelGuides());
			// A key read as an int is not in the float table, and an unknown key gives the default.
			Assert.Equal(0f, GameConfig.GetFloat("ShopItemsOnPage"));
			Assert.Equal(0, GameConfig.GetInt("noSuchKey"));
			Assert.False(GameConfig.GetBool("noSuchKey"));
			Assert.Null(GameConfig.GetString("noSuchKey"));
		}

		[Fact]
		public void NumberTextMapsLevelNumbers()
		{
			Assert.Equal("1", NumberText.ToText(1));
			Assert.Equal("50", NumberText.ToText(50));
			// 51 gives 1 and 70 gives 20, while 50 and 71 stay as they are.
			Assert.Equal("1", NumberText.ToText(51));
			Assert.Equal("20", NumberText.ToText(70));
			Assert.Equal("71", NumberText.ToText(71));
			Assert.Equal("100", NumberText.ToText(100));
			Assert.Equal("0", NumberText.ToText(0));
			// 0 and 101 fall outside the mapped range and pass through.
			Assert.Equal("101", NumberText.ToText(101));
			Assert.Equal("55", NumberText.ToText(55, true));
		}

		[Fact]
		public void TextAlignmentParsesItsNamesAndRegistersThemInOrder()
		{
			string[] names = { "Left", "Justified", "Bottom", "Top", "TopLeft", "Right", "Center", "MiddleJustified", "MiddleLeft" };
			foreach (string name in names)
				Assert.Equal(name, TextAlignment.Parse(name).ToString());
			// Parsing is case-sensitive: "left" throws just as null does.
			Assert.Throws<a.NullArgumentException>(() => TextAlignment.Parse("left"));
			Assert.Throws<a.NullArgumentException>(() => TextAlignment.Parse(null));
			// Reset clears earlier registrations, so the list holds only TextAlignment's names, in
			// the order above.
			GameContext.reset();
			TextAlignment.Register();
			Assert.Equal(names, GameContext.getEnumValues(TextAlignment.EnumName));
		}
	}
}
