using System.Collections.Generic;
using App.Settings;
using Behaviours;
using LevelEditing;
using ni.animation;
using ni.animation.mesh;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// Selectors: pictures shown under an entity to mark it (hovered, chosen...). Each kind of
	/// selector names its animator in Config/selectors; a selector is a part of the entity's picture
	/// under the kind's name.
	/// </summary>
	public static class ObjectSelector
	{
		private static readonly Dictionary<Str, Str> myAnimators = new Dictionary<Str, Str>();

		public static void loadRegistry()
		{
			myAnimators.Clear();
			JsonSerializer selectors = JsonSerializer.createFromTextFile(Str.create("Config/selectors"), true);
			foreach (string kind in selectors.getKeys())
				myAnimators[Str.create(kind)] = selectors.getStr(kind);
		}

		/// <summary>Shows the kind's selector under the entity (playing the sequence, or its default when null); a kind without an animator shows nothing.</summary>
		public static void addObjectSelector(Str kind, GameEntity entity, Str sequence)
		{
			MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			Str animatorName;
			if (animator == null || !myAnimators.TryGetValue(kind, out animatorName) || animator.getMeshAnimator().getPart(kind) != null)
				return;
			MeshAnimator selector = (MeshAnimator)AnimatorRegistry.createFromResource(animatorName, false);
			if (sequence != null)
				selector.setSequence(sequence);
			animator.getMeshAnimator().addPart(kind, selector, new Vector3(0f, 0f, 0.001f), PartTypeEnum.normal);
		}

		public static void removeObjectSelector(Str kind, GameEntity entity)
		{
			MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			BaseObject selector = animator == null || animator.getMeshAnimator() == null ? null : animator.getMeshAnimator().getPart(kind);
			if (selector == null)
				return;
			animator.getMeshAnimator().removePart(selector);
			selector.destroy();
		}
	}
}
