using System.Collections.Generic;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.animation;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam.logic.actions
{
	/// <summary>
	/// Shows a carousel of icons over the entity: the animators named in "icons" ("name;name"), shown
	/// one at a time in turn, each for "interval" milliseconds (1000 by default), at the entity's dot
	/// "dot" (at its place when it has no such dot), as its part "iconsCarousel". The carousel goes
	/// when the feature is unbound.
	/// </summary>
	public class CreateIconsCarouselAction : ActionBase
	{
		private static readonly Str str_iconsCarousel = Str.create("iconsCarousel");

		private Str[] myIcons;
		private int myInterval;
		private Str myDot;

		public override ActionBase createInstance()
		{
			return new CreateIconsCarouselAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myIcons = actionJson.getStr("icons").split(';');
			myInterval = actionJson.getInt("interval", 1000);
			myDot = actionJson.getStr("dot");
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			if (checkAllConditions(entity))
			{
				BaseObject carousel = BaseObject.createObject<BaseObject>();
				carousel.name = str_iconsCarousel.String;
				List<BaseObject> icons = new List<BaseObject>();
				foreach (Str iconName in myIcons)
				{
					BaseObject icon = AnimatorRegistry.createFromResource(iconName, false);
					carousel.addChild(icon);
					icon.setActive(icons.Count == 0);
					icons.Add(icon);
				}
				BaseObject view = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
				Dot dot = BlockerComponent.findDotByIdAndData(entity, myDot);
				view.addPart(str_iconsCarousel, carousel, dot == null ? Vector3.zero : dot.myPosition, PartTypeEnum.indicator);
				int shown = 0;
				ScheduledJob turn = GameContext.gameplayJobManager.schedule(myInterval, () =>
				{
					icons[shown].setActive(false);
					shown = (shown + 1) % icons.Count;
					icons[shown].setActive(true);
				}, "iconsCarousel", true);
				entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId).addForCleanup(feature, () =>
				{
					GameContext.gameplayJobManager.cancel(turn);
					view.removePart(carousel);
					carousel.destroy();
				});
			}
			complete();
		}
	}
}
