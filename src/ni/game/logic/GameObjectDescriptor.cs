using System.Collections.Generic;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// What an object of a name is in the game: its role (and kind of role), the roles of the bases
	/// it works from, whether it blocks the spots under its blocker dots or walks without spots, and
	/// its features, made by FeatureFabric from the object's data. A variant of an object for a
	/// sequence (and an object name) is the object "name#sequence" (or "name#sequence$objName").
	/// </summary>
	public class GameObjectDescriptor
	{
		private readonly Str myName;
		private readonly Str myRole;
		private readonly Str myRoleType;
		private readonly string myObjName;
		private readonly bool myIsSpotBlocker;
		private readonly bool myIsIgnoreSpots;
		private readonly List<Str> myBaseRoles = new List<Str>();
		private readonly List<FeatureBase> myFeatures = new List<FeatureBase>();

		public GameObjectDescriptor(Str name, JsonSerializer data)
		{
			myName = name;
			myRole = data.getStr("role", name);
			myRoleType = data.getStr("roleType", myRole);
			myObjName = data.getString("objName", null);
			myIsSpotBlocker = data.getBool("spotBlocker", false);
			myIsIgnoreSpots = data.getBool("ignoreSpots", false);
			JsonSerializer.Array baseRoles = data.getArray("baseRole");
			for (int i = 0; baseRoles != null && i < baseRoles.size(); i++)
				myBaseRoles.Add(Str.create(baseRoles.getValue(i)));
			JsonSerializer.Array features = data.getArray("features");
			for (int i = 0; features != null && i < features.size(); i++)
				myFeatures.Add(FeatureFabric.loadFromJson(features.getItem(i)));
		}

		public Str getName()
		{
			return myName;
		}

		public Str getRole()
		{
			return myRole;
		}

		/// <summary>The object the descriptor is a variant for ("objName"), or null.</summary>
		public string getObjName()
		{
			return myObjName;
		}

		public Str getRoleType()
		{
			return myRoleType;
		}

		public List<Str> getBaseRole()
		{
			return myBaseRoles;
		}

		public bool isSpotBlocker()
		{
			return myIsSpotBlocker;
		}

		public bool isIgnoreSpots()
		{
			return myIsIgnoreSpots;
		}

		/// <summary>Unbinds each feature from the entity, then runs the unbind hook on it.</summary>
		public void unbind(Behaviours.GameEntity entity)
		{
			foreach (FeatureBase feature in myFeatures)
				feature.unbind(entity);
			if (GameObjectDescriptorManager.unbindHook != null)
				GameObjectDescriptorManager.unbindHook(entity);
		}

		/// <summary>The feature with the name, or null.</summary>
		public FeatureBase getFeature(Str featureName)
		{
			return myFeatures.Find(feature => feature.getName() == featureName);
		}

		public List<FeatureBase> getFeatures()
		{
			return myFeatures;
		}
	}
}
