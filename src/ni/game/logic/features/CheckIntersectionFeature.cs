using Behaviours;
using e;
using ni.game.based;

namespace ni.game.logic.features
{
	/// <summary>
	/// Runs its actions once the picture of an entity of the target role overlaps the bound
	/// entity's picture.
	/// </summary>
	public class CheckIntersectionFeature : CheckDistanceFeature
	{
		protected override bool isMet(GameEntity entity, GameEntity other)
		{
			BaseObject own = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
			BaseObject theirs = other.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
			return BaseObject.areIntersected(own.transform.position, own.calculateFrameAABB(), theirs.transform.position, theirs.calculateFrameAABB());
		}
	}
}
