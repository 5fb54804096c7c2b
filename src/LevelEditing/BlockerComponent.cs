using System.Collections.Generic;
using a;
using Behaviours;
using C;
using ni.animation.mesh;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;
using e;

namespace LevelEditing
{
	/// <summary>
	/// The dots of an entity (copied from its object's data), which of them are forbidden, and the
	/// interaction dot chosen for the current work.
	/// </summary>
	public class BlockerComponent : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(BlockerComponent)).getId();
		private static readonly Dictionary<Str, List<Dot>> mySceneDots = new Dictionary<Str, List<Dot>>();

		private readonly List<Dot> myDots = new List<Dot>();
		private readonly HashSet<int> myForbidden = new HashSet<int>();
		private readonly HashSet<int> myBusy = new HashSet<int>();
		private int myInteractionDot = -1;

		/// <summary>
		/// Reads the dots the scene gives objects besides their pictures' (Config/sceneDots: per
		/// object name, its dots with their data and place).
		/// </summary>
		public static void preload()
		{
			mySceneDots.Clear();
			JsonSerializer data = JsonSerializer.createFromTextFile(Str.create("Config/sceneDots"), true);
			foreach (string objectName in data.getKeys())
			{
				List<Dot> dots = new List<Dot>();
				JsonSerializer.Array items = data.getArray(objectName);
				for (int i = 0; items != null && i < items.size(); i++)
				{
					JsonSerializer item = items.getItem(i);
					dots.Add(new Dot(item.getInt("id", i), item.getStr("data"), new Vector3(item.getFloat("x", 0f), item.getFloat("y", 0f), item.getFloat("z", 0f))));
				}
				mySceneDots[Str.create(objectName)] = dots;
			}
		}

		/// <summary>The scene's dot with the data for the entity's object, or null.</summary>
		public static Dot getSceneDot(Entity entity, Str data)
		{
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			List<Dot> dots;
			if (interaction == null || !mySceneDots.TryGetValue(interaction.getName(), out dots))
				return null;
			return dots.Find(dot => dot.myData == data);
		}

		public void reset()
		{
			myDots.Clear();
			myForbidden.Clear();
			myBusy.Clear();
			myInteractionDot = -1;
		}

		/// <summary>Takes the dots of the object's data.</summary>
		public void setNamed(AnimationTimings named)
		{
			myDots.Clear();
			foreach (Dot dot in named.dots)
				myDots.Add(dot.clone());
		}

		/// <summary>Adds the dots with the data (name) to the result.</summary>
		public void getVectors(Str data, BoolFlagSet<Dot> result)
		{
			foreach (Dot dot in myDots)
				if (dot.myData == data)
					result.add(dot);
		}

		/// <summary>Adds every dot to the result.</summary>
		public void lookup(List<Dot> result)
		{
			result.AddRange(myDots);
		}

		/// <summary>Adds the dots with the data (name) to the result.</summary>
		public void getDotsByPos(Str data, List<Dot> result)
		{
			foreach (Dot dot in myDots)
				if (dot.myData == data)
					result.Add(dot);
		}

		/// <summary>Adds the dot (one the level editor made).</summary>
		public void addDot(Dot dot)
		{
			myDots.Add(dot);
		}

		/// <summary>Removes the dot.</summary>
		public void removeDot(Dot dot)
		{
			myDots.Remove(dot);
		}

		/// <summary>The greatest dot id taken; the level editor's new dots get ids after it.</summary>
		private static int myLastDotId = 999;

		/// <summary>Takes the dot's id as used, so that no new dot gets it.</summary>
		public static void takeDotId(Dot dot)
		{
			if (dot.myId > myLastDotId)
				myLastDotId = dot.myId;
		}

		/// <summary>An id no dot has yet.</summary>
		public static int takeNextDotId()
		{
			return ++myLastDotId;
		}

		/// <summary>Whether the dot is the level's own (added in the level editor).</summary>
		public static bool isLocalDot(Dot dot)
		{
			return dot.myIsLocalDot;
		}

		/// <summary>Whether the level editor may not move the dot.</summary>
		public static bool isLockMovingInEditor(Dot dot)
		{
			return dot.myIsLockMovingInEditor;
		}

		/// <summary>Writes the level's own dots ("dots": id, data, x, y, z, angle; a locked one with "locked").</summary>
		public override void serialize(JsonSerializer serializer)
		{
			List<Dot> local = myDots.FindAll(dot => dot.myIsLocalDot);
			if (local.Count == 0)
				return;
			JsonSerializer.Array items = serializer.addArray("dots");
			foreach (Dot dot in local)
			{
				JsonSerializer item = items.addItem();
				item.add("id", dot.myId);
				item.add("data", dot.myData);
				item.add("x", dot.myPosition.x);
				item.add("y", dot.myPosition.y);
				item.add("z", dot.myPosition.z);
				item.add("angle", dot.myAngle);
				if (dot.myIsLockMovingInEditor)
					item.add("locked", true);
			}
		}

		/// <summary>Reads the level's own dots (as serialize writes them) besides the object's.</summary>
		public override void unSerialize(JsonSerializer serializer)
		{
			JsonSerializer.Array items = serializer.getArray("dots");
			for (int i = 0; items != null && i < items.size(); i++)
			{
				JsonSerializer item = items.getItem(i);
				Dot dot = new Dot(item.getInt("id", 0), item.getStr("data"), new Vector3(item.getFloat("x", 0f), item.getFloat("y", 0f), item.getFloat("z", 0f)));
				dot.myAngle = item.getFloat("angle", 0f);
				dot.myIsLockMovingInEditor = item.getBool("locked", false);
				dot.myIsLocalDot = true;
				takeDotId(dot);
				myDots.Add(dot);
			}
		}

		/// <summary>Whether somebody stands on the dot.</summary>
		public bool isDotBusy(int dotId)
		{
			return myBusy.Contains(dotId);
		}

		public void occupyDot(int dotId)
		{
			myBusy.Add(dotId);
		}

		/// <summary>Frees the dot (the inverse of occupyDot).</summary>
		public void freeDot(int dotId)
		{
			myBusy.Remove(dotId);
		}

		public bool isForbidden(int dotId)
		{
			return myForbidden.Contains(dotId);
		}

		public void setInteractionDot(int dotId)
		{
			myInteractionDot = dotId;
		}

		/// <summary>
		/// The entity's dot with the data: the chosen interaction dot when it has that data, else the
		/// first such dot; null when there is none.
		/// </summary>
		public static Dot findDotByIdAndData(Entity entity, Str data)
		{
			BlockerComponent blocker = entity.getComponent<BlockerComponent>(TypeId);
			if (blocker == null)
				return null;
			Dot found = null;
			foreach (Dot dot in blocker.myDots)
			{
				if (dot.myData != data)
					continue;
				if (dot.myId == blocker.myInteractionDot)
					return dot;
				if (found == null)
					found = dot;
			}
			return found;
		}

		/// <summary>
		/// Where the dot of the entity is: in the grid layer's space (the entity's place plus the dot,
		/// scaled as the entity is shown), or in the world when inWorld is set.
		/// </summary>
		public static Vector3 calculatePositionFromEntityToSpace(Entity entity, Dot dot, TransformDataComponent2 transform, bool inWorld)
		{
			if (transform == null)
				transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			if (inWorld && transform.getBaseObject() != null)
				return transform.getBaseObject().transform.TransformPoint(dot.myPosition);
			Vector3 scale = transform.getBaseObject() == null ? Vector3.one : transform.getBaseObject().transform.localScale;
			return new Vector3(transform.x + dot.myPosition.x * scale.x, transform.y + dot.myPosition.y * scale.y, transform.z + dot.myPosition.z);
		}

		/// <summary>Where the entity's dot with the name is in the grid layer's space; the entity's place when it has none.</summary>
		public static Vector3 getDot(Entity entity, Str dotName)
		{
			Dot dot = findDotByIdAndData(entity, dotName);
			return dot == null ? getPosition(entity, null) : getDot(entity, dot);
		}

		public static Vector3 getDot(Entity entity, Dot dot)
		{
			return calculatePositionFromEntityToSpace(entity, dot, null, false);
		}

		/// <summary>The entity's place in the grid layer's space (in the world when inWorld is set).</summary>
		public static Vector3 getPosition(Entity entity, TransformDataComponent2 transform, bool inWorld = false)
		{
			if (transform == null)
				transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			return inWorld ? transform.getWorldPosition() : new Vector3(transform.x, transform.y, transform.z);
		}

		/// <summary>Where a worker goes to for the entity: the dot with the name (the interaction dot when none is named), else the entity's place.</summary>
		public static Vector3 getDesiredPosition(Entity entity, Str dotName)
		{
			Dot dot = findDotByIdAndData(entity, Str.isNullOrEmpty(dotName) ? ni.game.logic.SystemStrings.str_interaction : dotName);
			return dot == null ? getPosition(entity, null) : calculatePositionFromEntityToSpace(entity, dot, null, false);
		}

		public override void Reset()
		{
			reset();
		}
	}
}
