using ni.game.based;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.animation.mesh
{
	/// <summary>
	/// An object of a window showing an animator by its name ("mesh" in a layout), which can be
	/// changed and darkened.
	/// </summary>
	public class MeshAnimatorObject : BaseObject
	{
		public MeshAnimator myMeshAnimator;
		private bool myIsDarken;

		/// <summary>Shows the animator of the name (playing its default sequence) instead of the one before.</summary>
		public void setMesh(Str meshName)
		{
			if (myMeshAnimator != null)
				myMeshAnimator.destroy();
			myMeshAnimator = (MeshAnimator)AnimatorRegistry.createFromResource(meshName, false);
			addChild(myMeshAnimator, Vector3.zero);
			setDarken(myIsDarken);
		}

		/// <summary>Darkens the animator (half its colour, the same transparency) or gives it back its colour.</summary>
		public void setDarken(bool isDarken = true)
		{
			myIsDarken = isDarken;
			if (myMeshAnimator == null)
				return;
			float shade = isDarken ? 0.5f : 1f;
			myMeshAnimator.rendererHolder.setRGBT(new Vector4(shade, shade, shade, myMeshAnimator.rendererHolder.rgbt.w));
		}

		public override Vector2 getBoundsSize()
		{
			return myMeshAnimator == null ? base.getBoundsSize() : myMeshAnimator.getBoundsSize();
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			Str meshName = serializer.getStr("mesh", null);
			if (meshName != null)
				setMesh(meshName);
			base._unSerializeImpl(serializer, callOnCreate);
		}
	}
}
