using App.Settings;
using Behaviours;
using e;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.features
{
	/// <summary>
	/// Runs its actions once an entity of the target role ("targetRole") comes within the distance
	/// ("distance") of the bound entity; it checks at every update and runs once per binding.
	/// </summary>
	public class CheckDistanceFeature : FeatureBase
	{
		private Str myTargetRole;
		private float myDistance;
		private TimedListener myListener;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myTargetRole = json.getStr("targetRole");
			myDistance = json.getFloat("distance", 0f);
		}

		/// <summary>Whether the other entity counts as met.</summary>
		protected virtual bool isMet(GameEntity entity, GameEntity other)
		{
			TransformDataComponent2 own = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			TransformDataComponent2 theirs = other.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			return (own.getPosition() - theirs.getPosition()).magnitude <= myDistance;
		}

		public override void bind(GameEntity entity)
		{
			base.bind(entity);
			myListener = new TimedListener(elapsed =>
			{
				foreach (GameEntity other in GameContext.entityManager.getEntitiesWithRole(myTargetRole))
				{
					if (other == entity || !isMet(entity, other))
						continue;
					GameContext.gameplayJobManager.removeListener(myListener);
					doActions(entity);
					return;
				}
			});
			GameContext.gameplayJobManager.addListener(myListener);
		}

		public override void unbind(GameEntity entity)
		{
			base.unbind(entity);
			GameContext.gameplayJobManager.removeListener(myListener);
		}
	}
}
