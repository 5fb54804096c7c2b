/*
 * Drives the rescue-team helpers against a running engine: star counts from level003's time
 * limits, per-player flags and coins read back from saved preferences, mesh parts placed from an
 * object's features, UI placement from the camera edges, and the pooled circle effect. Each test
 * calls Frames.start() first and loads level003 where it needs entities. The workshop and view
 * helpers find the workshop entity and its mesh animator, which the parts and circles tests
 * inspect. Time moves only through EngineHost.step, so the circle checks count frames of 20 ms.
 */
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.animation.mesh;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.utils.str;
using rescueteam.logic;
using rescueteam.ui;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	public class RescueTeamTests
	{
		/// <summary>
		/// Single throws when none or several of the entities from getEntities(1) carry the
		/// interaction name "workshop", so a changed level fails here and not in a later assert.
		/// </summary>
		private static GameEntity workshop(EELevelObject level)
		{
			return level.getEntities(1).Single(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() == Str.create("workshop"));
		}

		/// <summary>
		/// Parts and circles hang under this animator as children, which is where the tests look
		/// for them.
		/// </summary>
		private static MeshAnimator view(GameEntity entity)
		{
			return entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator();
		}

		[Fact]
		public void LevelStarsComeFromTheLevelTimeThresholds()
		{
			Frames.start();
			// Each boundary is probed one ms below and exactly at it: 92999 gives 3 stars but
			// 93000 gives 2, so a time equal to a threshold already drops a star.
			LevelObject level = Frames.load("Data/Levels/level003");
			// For the newbie: three stars under 93 s, two under 139.5 s, one under 186 s.
			Assert.Equal(new[] { 3, 2, 2, 1, 1, 0 }, new[] { 92999, 93000, 139499, 139500, 185999, 186000 }.Select(time => RescueTeamLogicHelper.getLevelStarsAmount(time, level)));
		}

		[Fact]
		public void PlayerFlagsAndCoinsComeFromTheCurrentPlayersPreferences()
		{
			Frames.start();
			// Every key is built from the current player's name, so the helpers are checked to
			// read that player's entries.
			string player = GameContext.getCurrentPlayerName().String;
			GameContext.Preferences.setBool(player + "_SHOP_ITEM_PURCHASED_3", true);
			GameContext.Preferences.setBool(player + "_EVIDENCE_FOUND_2", true);
			GameContext.Preferences.setBool(player + "_CRIMINAL_TAG_FOUND_1", true);
			GameContext.Preferences.setInt(player + "_SHOP_POINTS", 12345);
			RescueTeamLogicHelper.setCriminalTagShown(4);
			// Saving and reloading first makes the asserts cover values that went through the
			// preferences store.
			GameContext.Preferences.save(false);
			GameContext.Preferences.load();

			// Only item 3 was set, so items 2 and 4 read false.
			Assert.Equal(new[] { false, true, false }, new[] { 2, 3, 4 }.Select(RescueTeamLogicHelper.isShopItemPurchased));
			Assert.True(RescueTeamLogicHelper.isEvidenceFound("2") && !RescueTeamLogicHelper.isEvidenceFound("1"));
			Assert.True(RescueTeamLogicHelper.isCriminalTagFound(1) && !RescueTeamLogicHelper.isCriminalTagFound(4));
			// Tag 4 was marked shown but not found, and tag 1 found but not shown, so the found
			// and shown flags are checked as independent.
			Assert.True(RescueTeamLogicHelper.isCriminalTagWasShown(4) && !RescueTeamLogicHelper.isCriminalTagWasShown(1));
			TextObjectTMP coins = BaseObject.createObject<TextObjectTMP>();
			RescueTeamLogicHelper.setTotalCoinsText(coins);
			// 12345 stored points come out with a thousands separator.
			Assert.Equal("12,345", coins.GetComponent<TextMesh>().text);
			// The number after "house_" is the level, a "_big" suffix keeps it, and a bare "house"
			// gives 0.
			Assert.Equal(new[] { 1, 2, 3, 1, 0 }, new[] { "house_1", "house_2", "house_3", "house_1_big", "house" }.Select(role => RescueTeamLogicHelper.getUpgradeLevel(Str.create(role))));
		}

		[Fact]
		public void PartsComeAtTheirDotsFromTheObjectsFeaturesAndChangeOrGo()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level003");
			GameEntity house = workshop(level);
			MeshAnimator mesh = view(house);
			// Each entry is sequence name, part object name and local position, as attached from
			// the workshop's features.
			Assert.Equal(new[] { "part0 flag (-0.60, 1.60, 0.00)", "part1 antenna (0.60, 1.60, 0.00)", "smoke smoke (0.50, 2.00, 0.00)" },
				mesh.getParts().Select(part => part.mySequenceName + " " + part.mySequencePart.name + " " + part.mySequencePart.transform.localPosition));
			MeshAnimator smoke = (MeshAnimator)mesh.getPart(Str.create("smoke"));
			Assert.Equal(Str.create("idle0"), smoke.getCurrentSequenceName());

			// A click moves the smoke to idle1 at 10 to 20 fps and leaves its game object
			// inactive.
			Frames.click(mesh);
			Assert.Equal(Str.create("idle1"), smoke.getCurrentSequenceName());
			Assert.InRange(smoke.getCurrentSequenceFPS(), 10, 20);
			Assert.False(smoke.gameObject.activeSelf);

			GameObjectDescriptor descriptor = EntityUtils.getGameObjectDescriptor(house);
			// Unbinding removes the smoke part from the mesh at once but keeps part0.
			descriptor.unbind(house);
			Assert.Null(mesh.getPart(Str.create("smoke")));
			Assert.NotNull(mesh.getPart(Str.create("part0")));
			// The detached smoke is still alive right after unbinding; it is gone only after two
			// frames.
			EngineHost.step(2);
			Assert.False(smoke.isAlive());

			// Flipped, the smoke keeps to the chimney's side of the picture.
			TransformDataComponent2 transform = house.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			// A width scale of -1 mirrors the house; update applies it before the feature runs
			// again, so smoke x goes from 0.5 to -0.5 while y and z stay.
			transform.setWidthScale(-1f);
			transform.update();
			descriptor.getFeature(Str.create("smoke")).doActions(house);
			Assert.Equal(new Vector3(-0.5f, 2f, 0f), mesh.getPart(Str.create("smoke")).transform.localPosition);
		}

		[Fact]
		public void LogoAndCornerButtonsStandFromTheCameraEdges()
		{
			Frames.start();
			// From 5,3,1, setLogoPosition changes only x, to -16.07.
			MeshAnimatorObject logo = BaseObject.createObject<MeshAnimatorObject>();
			logo.setMesh(Str.create("workshop"));
			logo.transform.localPosition = new Vector3(5f, 3f, 1f);
			RescueTeamUIHelper.setLogoPosition(logo);
			Assert.Equal(new Vector3(-16.07f, 3f, 1f), logo.transform.localPosition);
			RescueTeamUIHelper.setSmallLogoPosition(logo);
			Assert.Equal(-14.69f, logo.transform.localPosition.x, 2);
			NIButton button = BaseObject.createObject<NIButton>();
			RescueTeamUIHelper.setRightBottomButtonPosition(button);
			// The button's x is 1.6 in from the camera's right edge.
			Assert.Equal(CameraUtils.getMaxX() - 1.6f, button.transform.localPosition.x, 2);
			// "large" is dropped from the name; a name without it comes back unchanged.
			Assert.Equal(Str.create("sourcesico3"), RescueTeamUIHelper.getCustomSmallIconName(Str.create("sourcesicolarge3")));
			Assert.Equal(Str.create("other"), RescueTeamUIHelper.getCustomSmallIconName(Str.create("other")));
		}

		[Fact]
		public void CirclesComeOneEvery800MsFadeAndGoBackToTheirPool()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level003");
			GameEntity house = workshop(level);
			MeshAnimator mesh = view(house);
			// Counts only circles parented to the mesh; pooled circles sit elsewhere.
			System.Func<int> circles = () => mesh.getChildren().Count(child => child.name == "circle_green");

			RescueTeamUIHelper.addCirclesEffect(house, null, 3);
			EngineHost.step();
			Assert.Equal(1, circles());
			MeshAnimator first = mesh.getChildByName<MeshAnimator>("circle_green");
			Assert.Equal(new Vector3(0f, 0f, 0.0003f), first.transform.localPosition);
			// 40 frames of 20 ms are the 800 ms gap: circle two comes at frame 41, circle three at
			// 81.
			EngineHost.step(40);
			Assert.Equal(2, circles());
			EngineHost.step(40);
			Assert.Equal(3, circles());
			// The first circle is still opaque at frame 81, fading at 121, and back in the pool at
			// 161, leaving 2 on the mesh.
			Assert.Equal(1f, first.rendererHolder.rgbt.w);
			EngineHost.step(40);
			Assert.Equal(3, circles());
			Assert.InRange(first.rendererHolder.rgbt.w, 0.01f, 0.99f);
			EngineHost.step(40);
			Assert.Equal(2, circles());
			BaseObject holder = level.getChildByName<BaseObject>("CirclesHolder");
			// Returned circles are parented to an inactive holder under the level, so they do not
			// draw.
			Assert.Same(holder, first.Parent);
			Assert.False(holder.gameObject.activeSelf);
			EngineHost.step(100);
			Assert.Equal(0, circles());

			System.Collections.Generic.List<BaseObject> pooled = holder.getChildren().ToList();
			Assert.Equal(3, pooled.Count);
			// A new effect reuses a pooled circle: the pool drops from 3 to 2 and the reused
			// circle's alpha is back at 1.
			RescueTeamUIHelper.addCirclesEffect(house, null, 1);
			EngineHost.step();
			MeshAnimator again = mesh.getChildByName<MeshAnimator>("circle_green");
			Assert.Contains(again, pooled);
			Assert.Equal(2, holder.getChildren().Count);
			Assert.Equal(1f, again.rendererHolder.rgbt.w);

			RescueTeamUIHelper.addCirclesEffect(house, SystemStrings.str_red);
			RescueTeamUIHelper.removeCirclesEffect(house);
			EngineHost.step(100);
			// One red circle is counted whether it is still on the mesh or already pooled.
			Assert.Equal(1, mesh.getChildren().Count(child => child.name == "circle_red") + holder.getChildren().Count(child => child.name == "circle_red"));

			// The pool goes with the level: the next level makes new circles.
			GameEntity next = workshop(Frames.loadLevel("Data/Levels/level003"));
			RescueTeamUIHelper.addCirclesEffect(next, null, 1);
			EngineHost.step();
			// Loading level003 again drops the old pool, so the circle here must be a live new
			// object.
			Assert.True(view(next).getChildByName<MeshAnimator>("circle_green").isAlive());
			EngineHost.step(160);
			// Any engine error fails the test unless it contains "user32".
			Assert.DoesNotContain(EngineHost.errors, error => !error.Contains("user32"));
		}
	}
}
