using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.features
{
	/// <summary>
	/// Work on an object done by actors sent from their bases: "actors" lists, per role, how many
	/// come and the sequence they run with; "searchPathToDot" sends them to the interaction dot
	/// rather than to the object's place; "returnedToBase" is what is done when an actor is back.
	/// </summary>
	public class ActorWorkFeature : FeatureBase
	{
		private readonly Dictionary<Str, List<ActorData>> myActorsData = new Dictionary<Str, List<ActorData>>();
		private readonly List<Str> myActorRoles = new List<Str>();

		private FeatureBase myReturnedToBaseFeature;

		public bool searchPathToDot = true;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			searchPathToDot = json.getBool("searchPathToDot", true);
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
