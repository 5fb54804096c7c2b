using System.Collections.Generic;
using System.Globalization;
using App.Settings;
using Behaviours;
using e;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic.features;
using ni.ui;
using ni.utils.calc;
using ni.utils.messages;
using UnityEngine;

namespace rescueteam.ui
{
	/// <summary>
	/// The menu of an object's features (FeaturesMenuFeature). FeaturesMenuEvent shows the menu's
	/// valid features beside the object, one row each (Data/Windows/FeaturesMenuItem: a button
	/// "EntryButton" with the presentation name "NameText" and the cost "CostText"); choosing one
	/// hides the menu and runs the feature as a click on it would: when the player can pay its cost,
	/// its actions. A click elsewhere, FeaturesMenuEvent with isShow false or the level's unload
	/// hides it.
	/// </summary>
	public class FeaturesMenuWindow : UIWindowBaseObject
	{
		/// <summary>How far right of the object's middle the menu's rows stand.</summary>
		private const float OffsetX = 4f;
		private GridLayout myEntries;

		protected override void onCreated()
		{
			base.onCreated();
			listenEvents<FeaturesMenuEvent>(evt =>
			{
				if (evt.myIsShow)
					show(evt.myFeaturesMenuFeature, evt.myEntity);
				else
					hideNow();
			});
			listenEvents<MouseClickEvent>(evt =>
			{
				if (isActive() && !isUnderMouse())
					hideNow();
			});
			listenEvents<LevelUnLoadedEvent>(evt => hideNow());
		}

		private void show(FeaturesMenuFeature menu, GameEntity entity)
		{
			if (myEntries != null)
				myEntries.destroy();
			myEntries = createObject<GridLayout>();
			addChild(myEntries, Vector3.zero);
			List<FeatureBase> features = menu.getValidFeatures();
			myEntries.setGridItemTemplate("Data/Windows/FeaturesMenuItem");
			myEntries.setParameters(1, 0, 0f, 0.4f);
			myEntries.setup(features.Count, (int id, IWindowControl control) =>
			{
				BaseObject item = (BaseObject)control;
				FeatureBase feature = features[id];
				item.setText("NameText", feature.getPresentationName());
				item.setTextAsIs("CostText", costText(feature.getCost()));
				item.getChildByName<NIButton>("EntryButton").addListener(button =>
				{
					hideNow();
					if (feature.canDoActions(entity))
						feature.doActions(entity);
				});
			});
			Vector3 place = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().transform.position;
			transform.position = new Vector3(place.x + OffsetX, place.y + 1f, 0f);
			showNow();
		}

		/// <summary>The cost as "money 5, wood 2".</summary>
		private static string costText(List<CalcVarBase> cost)
		{
			List<string> parts = new List<string>();
			foreach (CalcVarBase resource in cost)
				parts.Add(resource.getName() + " " + resource.asFloat().ToString(CultureInfo.InvariantCulture));
			return string.Join(", ", parts);
		}

		/// <summary>Whether the nearest collider under the mouse is the menu's.</summary>
		private bool isUnderMouse()
		{
			for (Transform hit = GameContext.windowManager.getTopCollision().transform; hit != null; hit = hit.parent)
				if (hit == transform)
					return true;
			return false;
		}
	}
}
