using a;
using Behaviours;
using ni.animation.mesh;

namespace LevelEditing
{
	/// <summary>
	/// The animator that shows an entity, and how a sequence change by the game is made.
	/// </summary>
	public class MeshAnimatorComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(MeshAnimatorComponent)).getId();
		private MeshAnimator myMeshAnimator;

		public SequenceSwitchType FRAME_ANIMATOR_SWITCH_TYPE = SequenceSwitchType.Normal;

		public void setMeshAnimator(MeshAnimator meshAnimator)
		{
			myMeshAnimator = meshAnimator;
		}

		public MeshAnimator getMeshAnimator()
		{
			return myMeshAnimator;
		}

		public override void Reset()
		{
			myMeshAnimator = null;
			FRAME_ANIMATOR_SWITCH_TYPE = SequenceSwitchType.Normal;
		}
	}
}
