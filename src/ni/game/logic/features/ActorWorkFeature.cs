using System.Collections.Generic;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.features
{
	/// <summary>
	/// Work on an object done by actors sent from their bases: "actors" lists, per role, how many
	/// come and the sequence they run with; "searchPathToDot" sends them to the interaction dot
	/// rather than to the object's place; "returnedToBase" is what is done when an actor is back;
	/// "actionsBeforeWorkTarget" are run on the target before the work.
	/// </summary>
	public class ActorWorkFeature : FeatureBase
	{
		private readonly Dictionary<Str, List<ActorData>> myActorsData = new Dictionary<Str, List<ActorData>>();
		private readonly List<Str> myActorRoles = new List<Str>();

		private FeatureBase myReturnedToBaseFeature;
		private readonly List<ActionBase> myActionsBeforeWorkTarget = new List<ActionBase>();

		/// <summary>Gives the sound the work plays, when the work's own is to be replaced; null for none.</summary>
		public StrProvider mySoundPathDelegate;

		public bool searchPathToDot = true;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			searchPathToDot = json.getBool("searchPathToDot", true);
			JsonSerializer.Array beforeWork = json.getArray("actionsBeforeWorkTarget");
			for (int i = 0; beforeWork != null && i < beforeWork.size(); i++)
				myActionsBeforeWorkTarget.Add(ActionFabric.loadFromJson(beforeWork.getItem(i)));
			JsonSerializer returnedToBase = json.getObject("returnedToBase");
			myReturnedToBaseFeature = returnedToBase == null ? null : FeatureFabric.loadFromJson(returnedToBase);
			JsonSerializer.Array actors = json.getArray("actors");
			for (int i = 0; actors != null && i < actors.size(); i++)
			{
				JsonSerializer actor = actors.getItem(i);
				Str role = actor.getStr("role", SystemStrings.str_worker);
				if (!myActorsData.ContainsKey(role))
				{
					myActorsData.Add(role, new List<ActorData>());
					myActorRoles.Add(role);
				}
				for (int j = 0; j < actor.getInt("count", 1); j++)
					myActorsData[role].Add(new ActorData { myActorRole = role, myActorRunSequence = actor.getStr("runSequence") });
			}
		}

		/// <summary>What is done when an actor is back at its base ("returnedToBase" of the data), or null.</summary>
		public FeatureBase getReturnedToBaseFeature()
		{
			return myReturnedToBaseFeature;
		}

		/// <summary>The actors per role.</summary>
		public Dictionary<Str, List<ActorData>> getActorsData()
		{
			return myActorsData;
		}

		/// <summary>The first action of the kind run on the target before the work ("actionsBeforeWorkTarget"), or null.</summary>
		public ActionBase getActionBeforeWorkTargetByType(Str actionType)
		{
			return myActionsBeforeWorkTarget.Find(action => action.getType() == actionType);
		}

		public List<Str> getActorRoles()
		{
			return myActorRoles;
		}

		public int getTotalActorsCount()
		{
			int count = 0;
			foreach (List<ActorData> actors in myActorsData.Values)
				count += actors.Count;
			return count;
		}

		/// <summary>The index-th actor of the role.</summary>
		public ActorData getActorData(Str role, int index)
		{
			return myActorsData[role][index];
		}
	}
}
