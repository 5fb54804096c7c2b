using System.Collections.Generic;
using System.Globalization;
using App.Settings;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace rescueteam.ui
{
	/// <summary>
	/// The level's own interface (Data/Windows/LevelMainUI, read once): shown over a level while
	/// it plays, with a border ("Border") that can be turned off, and the booster panel: a button
	/// ("BoosterButton1".."BoosterButton&lt;boostersCount&gt;") for each booster of the level; the
	/// level's resources ("Resources") and the gains and costs that the level tells of.
	/// </summary>
	public class LevelMainUIWindow : ni.ui.UIWindowBaseObject
	{
		private static readonly Str str_DataWindows_LevelMainUI = Str.create("Data/Windows/LevelMainUI");
		/// <summary>How long a gain or a cost stays shown.</summary>
		private const int ResourceChangeMilliseconds = 1500;
		private bool myIsLoaded;

		/// <summary>Runs on every level load: the booster panel and the resources are set up for the level.</summary>
		public override void initialize()
		{
			base.initialize();
			if (!myIsLoaded)
			{
				myIsLoaded = true;
				loadFromFile(str_DataWindows_LevelMainUI);
				listenEvents<ResourcesAddedEvent>(evt => showResourceChanges(evt.resources, evt.position, 1f));
				listenEvents<ResourcesRemovedEvent>(evt => showResourceChanges(evt.resources, evt.position, -1f));
			}
			setupBoosterButtons();
			setupResources();
		}

		/// <summary>
		/// The level's resources in "Resources", left to right in their order: each main resource
		/// that the level's start values name, and any other once its amount is not 0, as a text
		/// "name: amount" that follows its variable while the level lasts.
		/// </summary>
		private void setupResources()
		{
			LevelObject level = LevelObject.getLevelObject();
			if (level == null || level.getStartValues() == null)
				return;
			BaseObject resources = getChildByName<BaseObject>("Resources");
			foreach (Str resourceName in LogicHelper.getMainResourcesNames())
			{
				bool isLevels = level.getStartValues().getVariableValue(resourceName) != null;
				TextObjectTMP text = createObject<TextObjectTMP>();
				text.name = resourceName.String;
				resources.addChild(text);
				CalcVarBase variable = GameContext.logicManager.getVariable(resourceName);
				ValueListener follow = (changed, oldValue, newValue) =>
				{
					text.setTextAsIs(resourceName + ": " + amount(changed.asFloat()));
					text.setActive(isLevels || changed.asFloat() != 0f);
					float x = 0f;
					foreach (BaseObject shown in resources.getChildren())
						if (shown.isActive())
						{
							shown.transform.localPosition = new Vector3(x, 0f, 0f);
							x += 4f;
						}
				};
				follow(variable, null, null);
				ulong listenerId = variable.addValueListener(follow);
				text.addDestroyHandler(() => variable.removeValueListener(listenerId));
				level.addDestroyHandler(text.destroy);
			}
		}

		/// <summary>
		/// Each resource of a gain (sign 1) or a cost (sign -1) shows as "+5 money" or "-10 money" at
		/// the place the level gives, gains upwards of it and costs downwards, one line each, for
		/// ResourceChangeMilliseconds.
		/// </summary>
		private void showResourceChanges(List<CalcVarBase> changes, Vector3 place, float sign)
		{
			for (int i = 0; i < changes.Count; i++)
			{
				float change = sign * changes[i].asFloat();
				TextObjectTMP text = createObject<TextObjectTMP>();
				text.name = "ResourceChange";
				text.setTextAsIs((change >= 0f ? "+" : "") + amount(change) + " " + changes[i].getName());
				addChild(text, new Vector3(place.x, place.y + sign * (i + 0.5f) * TextObjectTMP.LineHeight * 2f, transform.position.z), true);
				GameContext.jobScheduler.schedule(ResourceChangeMilliseconds, () => text.destroy(), "ResourceChangeShown");
			}
		}

		private static string amount(float value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The level's booster of button index i (RescueTeamLevel.getBoosterButtonIndex) gets
		/// "BoosterButton&lt;i&gt;", labelled with its name; the other buttons hide. A button takes no
		/// press until its booster's time of play has come (on the gameplay jobs, which wait while
		/// the game is paused): then BoosterAvailableEvent tells it. A press starts the booster
		/// (BoosterEvent, by the player) and uses the button up.
		/// </summary>
		private void setupBoosterButtons()
		{
			for (int i = 1; i <= GameConfig.BoostersCount(); i++)
				getChildByName<NIButton>("BoosterButton" + i).setActive(false);
			RescueTeamLevel level = LevelObject.getLevelObject() as RescueTeamLevel;
			if (level == null)
				return;
			foreach (BoosterTimePair booster in level.getBoosterNamesAndTimes())
			{
				Str boosterName = booster.boosterName;
				NIButton button = getChildByName<NIButton>("BoosterButton" + level.getBoosterButtonIndex(boosterName));
				button.setActive(true);
				button.setEnabled(false);
				button.setTextAsIs("Text", boosterName.String);
				button.removeAllListeners();
				button.addListener(pressed =>
				{
					pressed.setEnabled(false);
					GameContext.eventBus.fireEvent(new BoosterEvent(boosterName, true, true));
				});
				GameContext.gameplayJobManager.schedule((int)booster.timeToEnable, () =>
				{
					button.setEnabled(true);
					GameContext.eventBus.fireEvent(new BoosterAvailableEvent(boosterName));
				}, "BoosterAvailableJob", false, 0);
			}
		}

		/// <summary>Shows or hides the interface; it stays hidden while the level editor is on (the level's own showing comes after the editor's hiding).</summary>
		public void showUI(bool isShown)
		{
			setActive(isShown && !GameContext.isEditorMode());
		}

		public void toggleShowUI()
		{
			showUI(!gameObject.activeSelf);
		}

		public void toggleShowBorder()
		{
			ni.game.based.BaseObject border = getChildByName<ni.game.based.BaseObject>("Border");
			if (border != null)
				border.setActive(!border.gameObject.activeSelf);
		}
	}
}
