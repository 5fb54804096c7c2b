using System.Collections.Generic;
using ni.animation;
using ni.utils.str;

namespace ni.animation.mesh
{
	/// <summary>
	/// Animators put aside by name, to be used again instead of making new ones.
	/// </summary>
	public static class MeshAnimatorPool
	{
		private static readonly Dictionary<Str, Stack<MeshAnimator>> myPool = new Dictionary<Str, Stack<MeshAnimator>>();

		/// <summary>A pooled animator of the name, shown again; a new one when the pool has none.</summary>
		public static MeshAnimator popMeshAnimator(Str animatorName)
		{
			Stack<MeshAnimator> animators;
			if (myPool.TryGetValue(animatorName, out animators))
			{
				while (animators.Count > 0)
				{
					MeshAnimator pooled = animators.Pop();
					if (pooled.isAlive())
					{
						pooled.setActive(true);
						return pooled;
					}
				}
			}
			return (MeshAnimator)AnimatorRegistry.createFromResource(animatorName, true, true);
		}

		/// <summary>Hides the animator and keeps it under the name.</summary>
		public static void pushMeshAnimator(Str animatorName, MeshAnimator animator)
		{
			animator.setActive(false);
			Stack<MeshAnimator> animators;
			if (!myPool.TryGetValue(animatorName, out animators))
				myPool.Add(animatorName, animators = new Stack<MeshAnimator>());
			animators.Push(animator);
		}
	}
}
