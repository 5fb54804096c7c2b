using System.Collections.Generic;
using a;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.animation.mesh;
using ni.game.based;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.animation
{
	/// <summary>
	/// The animators' data (Config/animators: per name its size, sequences, cameras and dots), and
	/// making an animated object of a name with its entity.
	/// </summary>
	public static class AnimatorRegistry
	{
		private static readonly Dictionary<Str, AnimationTimings> myInfos = new Dictionary<Str, AnimationTimings>();

		public static void loadRegistry()
		{
			myInfos.Clear();
			JsonSerializer animators = JsonSerializer.createFromTextFile(Str.create("Config/animators"), true);
			foreach (string animatorName in animators.getKeys())
			{
				JsonSerializer data = animators.getObject(animatorName);
				AnimationTimings info = new AnimationTimings
				{
					width = data.getFloat("width", 1f),
					height = data.getFloat("height", 1f),
					widthScale = data.getFloat("widthScale", 1f),
					heightScale = data.getFloat("heightScale", 1f),
					cameras = data.getInt("cameras", 1),
				};
				JsonSerializer sequences = data.getObject("sequences");
				foreach (string sequenceName in sequences.getKeys())
				{
					JsonSerializer sequence = sequences.getObject(sequenceName);
					info.sequences.Add(Str.create(sequenceName), new AnimationTimings.Sequence { frames = sequence.getInt("frames", 1), fps = sequence.getInt("fps", 10) });
				}
				info.defaultSequence = data.getStr("defaultSequence", Str.create(sequences.getKeys()[0]));
				JsonSerializer.Array dots = data.getArray("dots");
				for (int i = 0; dots != null && i < dots.size(); i++)
				{
					JsonSerializer dot = dots.getItem(i);
					info.dots.Add(new Dot(dot.getInt("id", i), dot.getStr("data"), new Vector3(dot.getFloat("x", 0f), dot.getFloat("y", 0f), dot.getFloat("z", 0f))));
				}
				myInfos[Str.create(animatorName)] = info;
			}
		}

		/// <summary>Reads the objects' descriptors (Config/objects) into the entity manager.</summary>
		public static void loadObjectsData()
		{
			GameContext.entityManager.loadDescriptors(JsonSerializer.createFromTextFile(Str.create("Config/objects"), true));
		}

		/// <summary>The animator's data, or null for an unknown name.</summary>
		public static AnimationTimings getInfo(Str animatorName)
		{
			AnimationTimings info;
			return animatorName != null && myInfos.TryGetValue(animatorName, out info) ? info : null;
		}

		/// <summary>The animators' names, in the data's order.</summary>
		public static List<Str> getNames()
		{
			return new List<Str>(myInfos.Keys);
		}

		/// <summary>As createFromResource, given as the animator's type, and put into the parent when there is one.</summary>
		public static T createFromResource<T>(Str animatorName, bool withEntity, bool isPooled, BaseObject parent) where T : BaseObject
		{
			T animator = (T)createFromResource(animatorName, withEntity, isPooled);
			if (parent != null)
				parent.addChild(animator);
			return animator;
		}

		/// <summary>As createFromResource, given as the animator's type.</summary>
		public static T createFromResource<T>(Str animatorName, bool withEntity) where T : BaseObject
		{
			return (T)createFromResource(animatorName, withEntity);
		}

		/// <summary>
		/// A new animator of the name playing its default sequence (never one from a pool, whatever
		/// isPooled says); with an entity, the entity gets the components of a shown, animated,
		/// clickable object.
		/// </summary>
		public static BaseObject createFromResource(Str animatorName, bool withEntity = true, bool isPooled = false)
		{
			AnimationTimings info = getInfo(animatorName);
			if (info == null)
				throw new NullArgumentException("no animator " + animatorName);
			MeshAnimator animator = BaseObject.createObject<MeshAnimator>();
			animator.name = animatorName.String;
			animator.setInfo(info);
			if (!withEntity)
				return animator;
			GameEntity entity = animator.getEntity();
			foreach (int typeId in new[] { RendererComponent.TypeId, InteractionComponent.TypeId, BlockerComponent.TypeId, TweenComponent.TypeId, CameraComponent.TypeId, PathFollowerComponent.TypeId, MoveSpeedComponent.TypeId })
				entity.add(typeId);
			entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).setName(animatorName);
			((MeshAnimatorComponent)entity.add(MeshAnimatorComponent.TypeId)).setMeshAnimator(animator);
			((AnimationFinalizer)entity.add(AnimationFinalizer.TypeId)).animator = animator;
			return animator;
		}
	}
}
