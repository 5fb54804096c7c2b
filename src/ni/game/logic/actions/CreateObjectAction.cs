using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.game.based;
using ni.game.logic.features;
using ni.game.units;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Creates an object ("objName") at a dot of the entity ("dot", spawn_item when unnamed), on the
	/// entity's layer, and binds it to its object's features (with "role" as its role when given).
	/// </summary>
	public class CreateObjectAction : ActionBase
	{
		private Str myRole;
		private Str myDot = SystemStrings.str_spawn_item;
		private bool myCopyFlip;
		private float myZOffset;
		private Str mySequence;

		public CreateObjectAction()
		{
		}

		public CreateObjectAction(Str objectName, Str role)
		{
			myObjName = objectName;
			myRole = role;
		}

		public override ActionBase createInstance()
		{
			return new CreateObjectAction();
		}

		public override void loadFromJson(JsonSerializer actionJson)
		{
			base.loadFromJson(actionJson);
			myRole = actionJson.getStr("role", null);
			myDot = actionJson.getStr("dot", SystemStrings.str_spawn_item);
			myCopyFlip = actionJson.getBool("copyFlip", false);
			myZOffset = actionJson.getFloat("zOffset", 0f);
			mySequence = actionJson.getStr("sequence", null);
		}

		/// <summary>Whether the made object is flipped as the entity it is made at ("copyFlip").</summary>
		public bool getCopyFlip()
		{
			return myCopyFlip;
		}

		/// <summary>How far in front of the entity the made object is drawn ("zOffset").</summary>
		public float getZOffset()
		{
			return myZOffset;
		}

		/// <summary>A new entity of the object the action makes, bound to its object's features (with the action's role) when asked.</summary>
		public GameEntity createNewEntity(bool isBound)
		{
			GameEntity created = EELevelObject.createEntityForAnimator(myObjName);
			if (isBound)
			{
				GameContext.entityManager.bindEntity(created);
				if (!Str.isNullOrEmpty(myRole))
					((EntityRegistry)created.add(EntityRegistry.TypeId)).setRole(myRole);
			}
			return created;
		}

		public Str getDot()
		{
			return myDot;
		}

		/// <summary>The role the created object takes, or null.</summary>
		public Str getRole()
		{
			return myRole;
		}

		/// <summary>The sequence the created object is named for ("sequence"), or null.</summary>
		public Str getSequence()
		{
			return mySequence;
		}

		public Str getObjName()
		{
			return myObjName;
		}

		public override void process(FeatureBase feature, GameEntity entity, ActionCallback complete)
		{
			base.process(feature, entity, complete);
			if (EntityUtils.isEntityValid(entity) && checkAllConditions(entity))
			{
				GameEntity created = EELevelObject.createEntityForAnimator(myObjName);
				EELevelObject level = (EELevelObject)LevelObject.getLevelObject();
				LayerState layer = entity.getComponent<LayerState>(LayerState.TypeId);
				level.addEntity(layer == null ? 1 : layer.layerNumber, created);
				UnitsManager.placeEntityAtDot(created, myDot, entity);
				GameContext.entityManager.bindEntity(created);
				if (!Str.isNullOrEmpty(myRole))
					((EntityRegistry)created.add(EntityRegistry.TypeId)).setRole(myRole);
			}
			complete();
		}
	}
}
