using System.Collections.Generic;
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.ui;
using ni.ui.controls;
using ni.utils.json;
using ni.utils.str;
using rescueteam.ui;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>
	/// Level 5 with the mouse: hovering an object shows the level info popup after its timeout (what
	/// the object needs and gives), a click it cannot pay for shows the shortfall, the popup stays on
	/// screen; the worker base shows its workers' heads.
	/// </summary>
	public class PopupTests
	{
		private const string Green = "BrushtypeSemiboldNormalGreen32_OutlineDarkBrown";
		private const string Red = "BrushtypeSemiboldNormalRed32_OutlineRed";

		/// <summary>The show and hide timeouts (3000 ms) in frames of 20 ms.</summary>
		private const int Timeout = 150;

		private static EELevelObject play()
		{
			Frames.start();
			return Frames.play(5);
		}

		/// <summary>The popup while it shows; null while it is hidden.</summary>
		private static RescueTeamLevelInfoPopup popup()
		{
			GameObject shown = GameObject.Find("RescueTeamLevelInfoPopup");
			return shown == null ? null : shown.GetComponent<RescueTeamLevelInfoPopup>();
		}

		private static void moveTo(Vector3 world)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			EngineHost.setMousePosition(screen.x, screen.y);
			EngineHost.step();
		}

		internal static void hover(GameEntity entity)
		{
			moveTo(view(entity).transform.position + view(entity).calculateFrameAABB().center);
		}

		private static void away()
		{
			moveTo(new Vector3(10f, 8f, 0f));
		}

		/// <summary>Steps until the popup shows; gives the frames stepped.</summary>
		internal static int untilShown()
		{
			return Frames.until(() => popup() != null, 2 * Timeout);
		}

		internal static string text(string holderName)
		{
			return popup().getChildByName<NITextContainer>(holderName).Text.GetComponent<TextMesh>().text;
		}

		/// <summary>The line's parts: an icon by its animator's name, a text as "style:text".</summary>
		private static string[] line(int index)
		{
			return popup().getChildByName<FormattedLine>("line" + index).getChildren()
				.Select(part => part is TextObjectTMP ? part.name + ":" + part.GetComponent<TextMesh>().text : part.name).ToArray();
		}

		private static void placeAt(GameEntity entity, float x, float y)
		{
			entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).setPosition(x, y);
		}

		[Fact]
		public void HoveringAWorkObjectShowsWhatItNeedsAndGivesAfterTheTimeoutAndMovingAwayHidesIt()
		{
			EELevelObject level = play();
			hover(named(level, "woodpile"));
			Assert.InRange(untilShown(), Timeout - 5, Timeout + 5);

			Assert.Equal("Woodpile", text("myTitleHolder"));
			Assert.Equal("Needs:", text("label0"));
			Assert.Equal(new[] { "sourcesicomoney", Green + ":10", "sourcesicoworker", Green + ":1" }, line(0));
			Assert.Equal("Gives:", text("label1"));
			Assert.Equal(new[] { "sourcesicomoney", Green + ":3" }, line(1));
			Assert.Equal("Chop it into logs.", text("myDescriptorHolder"));

			away();
			Assert.InRange(Frames.until(() => popup() == null, 2 * Timeout), Timeout - 5, Timeout + 5);
		}

		[Fact]
		public void ALiftManOfLevel7ShowsItsNameAndPrice()
		{
			Frames.start();
			hover(named(Frames.play(7), "liftman"));
			untilShown();
			Assert.Equal("Lift man", text("myTitleHolder"));
			Assert.Equal(new[] { "sourcesicomoney", Green + ":5" }, line(0));
		}

		[Fact]
		public void TheNeedsGoInResourceOrderRedWhereThePlayerHasTooFew()
		{
			EELevelObject level = play();
			hover(named(level, "sawhorse"));
			untilShown();
			// The data asks wood=4;money=5 and two workers: the player has 30 money, no wood, one worker.
			Assert.Equal(new[] { "sourcesicomoney", Green + ":5", "sourcesicowood", Red + ":4", "sourcesicoworker", Red + ":2" }, line(0));
		}

		[Fact]
		public void AnObjectWaitingForItsWorkerShowsNoPopup()
		{
			EELevelObject level = play();
			GameEntity fence = named(level, "fence");
			click(fence);
			away();
			hover(fence);
			EngineHost.step(Timeout + 10);
			// The worker is still on its way from the base, 10 units off.
			Assert.True(UnitWorkQueue.isEntityMarked(fence));
			Assert.Null(popup());
		}

		[Fact]
		public void ClickingWhatThePlayerCannotPayShowsTheShortfall()
		{
			EELevelObject level = play();
			GameEntity woodpile = named(level, "woodpile");
			hover(woodpile);
			untilShown();
			GameContext.logicManager.getVariable(Str.create("money")).setValue(4f);
			click(woodpile);
			Assert.False(UnitWorkQueue.isEntityMarked(woodpile));
			Frames.until(() => text("label0") == "Not enough:", 20);
			Assert.Equal(new[] { "sourcesicomoney", Red + ":6" }, line(0));
		}

		[Fact]
		public void ThePopupSitsAboveTheObjectOrBelowItNearTheTopAndInsideTheScreen()
		{
			EELevelObject level = play();
			GameEntity woodpile = named(level, "woodpile");
			hover(woodpile);
			untilShown();
			NIContainer shown = popup();
			float width = shown.getControlWidth();
			float height = shown.getControlHeight();
			// The woodpile stands at -1,-1.5 and is 0.8 high: the popup's bottom is 0.4 (levelInfoPopupOffsetY) over its middle.
			Assert.Equal(-1f, shown.transform.position.x + width / 2, 2);
			Assert.Equal(-1.5f + 0.4f + 0.4f, shown.transform.position.y - height, 2);

			away();
			placeAt(woodpile, 16.5f, 12.2f);
			hover(woodpile);
			Frames.until(() => popup() != null && popup().transform.position.x > 0f, 2 * Timeout);
			// Near the top, its top is under the woodpile's foot by the woodpile's half height and the offset.
			Assert.Equal(12.2f - 0.4f - 0.4f, shown.transform.position.y, 2);
			Assert.InRange(shown.transform.position.x + width, 16.9f, 17.07f);

			away();
			placeAt(woodpile, -16.5f, -1.5f);
			hover(woodpile);
			Frames.until(() => popup() != null && popup().transform.position.x < 0f, 2 * Timeout);
			Assert.InRange(shown.transform.position.x, -17.07f, -16.9f);
		}

		[Fact]
		public void TheWorkerBaseShowsItsWorkersAsTheyLeaveAndComeBack()
		{
			EELevelObject level = play();
			WorkerIconsTooltip tooltip = level.getChildByName<WorkerIconsTooltip>("WorkerIconsTooltip");
			NIContainer icons = tooltip.getChildByName<NIContainer>("IconsContainer");
			TextObjectTMP amount = tooltip.getChildByName<TextObjectTMP>("WorkersAmountText");
			// Over the rescue base: it stands at -6,-1.6 and is 1.6 high.
			Assert.Equal(new Vector2(-6f, 0f), (Vector2)tooltip.transform.position);
			Assert.Equal(new[] { 0f }, heads(icons));

			List<WorkerParkedEvent> parks = new List<WorkerParkedEvent>();
			GameContext.eventBus.registerListener<WorkerParkedEvent>(evt => parks.Add(evt));
			click(named(level, "woodpile"));
			Assert.False(icons.isActive());
			Frames.until(() => parks.Count == 1, 1000);
			Assert.True(icons.isActive());
			Assert.Equal(new[] { 0f }, heads(icons));

			ActionBase addActor = ActionFabric.loadFromJson(new JsonSerializer(JSONNode.Parse("{\"action\": \"addActorToBase\"}")));
			for (int i = 0; i < 4; i++)
				addActor.process(null, named(level, "chicken"), () => { });
			Assert.Equal(new[] { 0f, 0.24f, 0.48f, 0.72f, 0.96f }, heads(icons));
			Assert.Equal(-0.6f, icons.transform.localPosition.x, 3);
			Assert.False(amount.isActive());

			addActor.process(null, named(level, "chicken"), () => { });
			Assert.Equal(new[] { 0f }, heads(icons));
			Assert.Equal(-0.32f, icons.transform.localPosition.x, 3);
			Assert.True(amount.isActive());
			Assert.Equal("x6", amount.GetComponent<TextMesh>().text);
		}

		/// <summary>Where the shown heads stand in their container, across.</summary>
		private static float[] heads(NIContainer icons)
		{
			return icons.getChildren().Where(head => head.isActive()).Select(head => (float)System.Math.Round(head.transform.localPosition.x, 3)).ToArray();
		}
	}
}
