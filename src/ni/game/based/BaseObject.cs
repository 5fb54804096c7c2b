using System;
using System.Collections.Generic;
using App.Settings;
using Behaviours;
using LevelEditing;
using ni.animation.mesh;
using ni.game.based.text;
using Synchronization;
using ni.events;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using UnityEngine;
using e;

namespace ni.game.based
{
	/// <summary>
	/// A node of the game's object tree: a script on its own GameObject, whose BaseObject children
	/// are also its transform's children. It reads itself from a layout (name, position, children)
	/// and cleans up its event listeners and destroy handlers when destroyed.
	/// </summary>
	public class BaseObject : MonoBehaviour
	{
		private static Dictionary<string, Type> myTypes;

		private readonly LinkedList<BaseObject> myChildren = new LinkedList<BaseObject>();
		private readonly List<HookHandler> myDestroyHandlers = new List<HookHandler>();
		private readonly List<IListenerHolder> myListeners = new List<IListenerHolder>();
		private BaseObject myParent;
		private bool myIsDestroyed;
		private TransformDataComponent myTransformData;
		private GameEntity myEntity;
		private readonly List<ActionCallback> myHoverEnterDelegates = new List<ActionCallback>();
		private readonly List<ActionCallback> myHoverLeaveDelegates = new List<ActionCallback>();
		private readonly List<SequencePart> myParts = new List<SequencePart>();
		private ActionCallback myRBClickListener;
		private ActionCallback myLBClickListener;
		private Vector2 myPlaneSize = Vector2.one;
		private Color myGizmoColor;

		public readonly RendererHolder rendererHolder = new RendererHolder();

		/// <summary>What the object is when it is a part of another.</summary>
		public PartTypeEnum PartType = PartTypeEnum.normal;

		public TransformDataComponent TransformDataComponent
		{
			get { return myTransformData ?? (myTransformData = new TransformDataComponent(transform)); }
		}

		/// <summary>
		/// Creates a T (or the given subclass of it) on a new GameObject. onCreated runs at once unless
		/// callOnCreated is false, as for objects that are loaded from a file afterwards.
		/// </summary>
		public static T createObject<T>(Type type = null, bool callOnCreated = true) where T : BaseObject
		{
			Type objectType = type ?? typeof(T);
			GameObject gameObject = new GameObject(objectType.Name);
			T result = (T)gameObject.AddComponent(objectType);
			if (callOnCreated)
				result.onCreated();
			return result;
		}

		protected virtual void onCreated()
		{
		}

		private ni.utils.calc.VariablesList myCalcVars;

		/// <summary>The variables the object's picture is worked out from (null for none); kept.</summary>
		public void setCalcVars(ni.utils.calc.VariablesList calcVars)
		{
			myCalcVars = calcVars;
		}

		/// <summary>Runs onCreated for an object created without it (built by its caller first).</summary>
		public void explicitOnCreated()
		{
			onCreated();
		}

		public BaseObject Parent
		{
			get { return myParent; }
			set
			{
				if (value != null)
				{
					value.addChild(this);
					return;
				}
				detach();
				transform.SetParent(null, false);
			}
		}

		private void detach()
		{
			if (myParent != null)
				myParent.myChildren.Remove(this);
			myParent = null;
		}

		public void addChild(BaseObject child)
		{
			addChild(child, child.transform.localPosition);
		}

		/// <summary>Adds the child at the position, in this object's space unless isWorldPosition is set.</summary>
		public void addChild(BaseObject child, Vector3 position, bool isWorldPosition = false)
		{
			child.detach();
			child.myParent = this;
			myChildren.AddLast(child);
			child.transform.SetParent(transform, false);
			if (isWorldPosition)
				child.transform.position = position;
			else
				child.transform.localPosition = position;
		}

		/// <summary>A copy of the children list, so callers may destroy children while walking it.</summary>
		/// <summary>The window the object is in: its nearest parent that is a window (a level is not one); null when there is none.</summary>
		public ni.ui.UIWindowBaseObject getParentWindow()
		{
			for (BaseObject parent = myParent; parent != null; parent = parent.myParent)
				if (parent is ni.ui.UIWindowBaseObject window && !(parent is SceneBaseObject))
					return window;
			return null;
		}

		public LinkedList<BaseObject> getChildren()
		{
			return new LinkedList<BaseObject>(myChildren);
		}

		/// <summary>The first descendant with the name that is a T, depth first; null when there is none.</summary>
		public T getChildByName<T>(string childName) where T : BaseObject
		{
			foreach (BaseObject child in myChildren)
			{
				if (child.name == childName && child is T found)
					return found;
				T deeper = child.getChildByName<T>(childName);
				if (deeper != null)
					return deeper;
			}
			return null;
		}

		/// <summary>
		/// The object's entity in the game's world, made on first use with the object as what shows it,
		/// and destroyed with the object.
		/// </summary>
		public GameEntity getEntity()
		{
			if (myEntity == null)
			{
				myEntity = GameContext.engine.createEntity();
				((TransformDataComponent2)myEntity.add(TransformDataComponent2.TypeId)).setDrawer(this);
			}
			return myEntity;
		}

		public Str getName()
		{
			return Str.create(name);
		}

		/// <summary>Whether the object runs (an animator plays only while enabled).</summary>
		public void setEnabled(bool isEnabled)
		{
			enabled = isEnabled;
		}

		/// <summary>The size of the object's picture in its own units; a plain object is one unit square unless given a plane.</summary>
		public virtual Vector2 getBoundsSize()
		{
			return myPlaneSize;
		}

		/// <summary>Makes the object's picture a flat rectangle of the size.</summary>
		public void setPlaneSize(Vector2 size)
		{
			myPlaneSize = size;
		}

		/// <summary>Gets the picture's drawing ready: shown, at full colour.</summary>
		public void initializeRendererHolder()
		{
			rendererHolder.Enabled = true;
			rendererHolder.setRGBT(new Vector4(1f, 1f, 1f, 1f));
		}

		/// <summary>The box the picture takes, in the object's own space: it stands on its position.</summary>
		public Bounds calculateFrameAABB()
		{
			Vector2 size = getBoundsSize();
			return new Bounds(new Vector3(0f, size.y / 2f, 0f), new Vector3(size.x, size.y, 0f));
		}

		/// <summary>The box of the picture at its largest; pictures here do not change size.</summary>
		public Bounds calculateMaxAABB()
		{
			return calculateFrameAABB();
		}

		/// <summary>Whether two boxes, each around its owner's position, overlap.</summary>
		public static bool areIntersected(Vector2 position0, Bounds bounds0, Vector2 position1, Bounds bounds1)
		{
			Bounds first = new Bounds(bounds0.center + (Vector3)position0, bounds0.size);
			Bounds second = new Bounds(bounds1.center + (Vector3)position1, bounds1.size);
			return first.min.x <= second.max.x && first.max.x >= second.min.x && first.min.y <= second.max.y && first.max.y >= second.min.y;
		}

		/// <summary>Makes the picture clickable: a box collider the size of the picture.</summary>
		public virtual void addCollider()
		{
			Bounds box = calculateFrameAABB();
			BoxCollider collider = GetComponent<BoxCollider>() ?? AddComponent<BoxCollider>();
			collider.center = box.center;
			collider.size = new Vector3(box.size.x, box.size.y, 0.01f);
		}

		public void removeCollider()
		{
			BoxCollider collider = GetComponent<BoxCollider>();
			if (collider != null)
				UnityEngine.Object.DestroyImmediate(collider);
		}

		public Collider getCollider()
		{
			return GetComponent<Collider>();
		}

		/// <summary>
		/// Whether a ray hit on the collider met a drawn pixel. Pictures carry no pixel data here, so
		/// the whole box counts as drawn.
		/// </summary>
		public bool testAlphaForHit(RaycastHit hit)
		{
			return hit.collider == getCollider();
		}

		public void addOnHoverEnterDelegate(ActionCallback callback)
		{
			myHoverEnterDelegates.Add(callback);
		}

		public void removeOnHoverEnterDelegate(ActionCallback callback)
		{
			myHoverEnterDelegates.Remove(callback);
		}

		public void addOnHoverLeaveDelegate(ActionCallback callback)
		{
			myHoverLeaveDelegates.Add(callback);
		}

		public void removeOnHoverLeaveDelegate(ActionCallback callback)
		{
			myHoverLeaveDelegates.Remove(callback);
		}

		public void setRBClickListener(ActionCallback listener)
		{
			myRBClickListener = listener;
		}

		/// <summary>The one listener of a left click on the object (null for none).</summary>
		public void setLBClickListener(ActionCallback listener)
		{
			myLBClickListener = listener;
		}

		protected virtual void OnMouseUpAsButton()
		{
			if (myLBClickListener != null)
				myLBClickListener();
		}

		private void OnMouseEnter()
		{
			foreach (ActionCallback callback in myHoverEnterDelegates.ToArray())
				callback();
		}

		private void OnMouseExit()
		{
			foreach (ActionCallback callback in myHoverLeaveDelegates.ToArray())
				callback();
		}

		private void OnMouseOver()
		{
			if (myRBClickListener != null && Input.GetMouseButtonUp(1))
				myRBClickListener();
		}

		/// <summary>Attaches a part at the position (in this object's space).</summary>
		public void addPart(Str partName, BaseObject part, Vector3 position, PartTypeEnum type, bool isActive = true)
		{
			part.PartType = type;
			addChild(part, position);
			part.setActive(isActive);
			myParts.Add(new SequencePart(partName, part));
		}

		/// <summary>The part attached under the name, or null.</summary>
		public BaseObject getPart(Str partName)
		{
			SequencePart part = myParts.Find(p => p.mySequenceName == partName);
			return part == null ? null : part.mySequencePart;
		}

		public void removePart(BaseObject part)
		{
			myParts.RemoveAll(p => p.mySequencePart == part);
			if (part.myParent == this)
				part.Parent = null;
		}

		public List<SequencePart> getParts()
		{
			return new List<SequencePart>(myParts);
		}

		/// <summary>Brings the indicator parts in front of everything on the grid layer at the depth.</summary>
		public void updateUpPartsPosition(float gridZ)
		{
			foreach (SequencePart part in myParts)
			{
				if (part.mySequencePart.PartType != PartTypeEnum.indicator)
					continue;
				Vector3 position = part.mySequencePart.transform.position;
				part.mySequencePart.transform.position = new Vector3(position.x, position.y, gridZ - 100f);
			}
		}

		/// <summary>Sets the text of the named child text ("%key%" parts translated); nothing when there is no such child.</summary>
		public void setText(string childName, string text)
		{
			TextObjectTMP child = getChildByName<TextObjectTMP>(childName);
			if (child != null)
				child.setText(text);
		}

		/// <summary>Sets the text of the named child text as it is; nothing when there is no such child.</summary>
		public void setTextAsIs(string childName, string text)
		{
			TextObjectTMP child = getChildByName<TextObjectTMP>(childName);
			if (child != null)
				child.setTextAsIs(text);
		}

		public void setActive(bool isActive)
		{
			gameObject.SetActive(isActive);
			onSetActive(isActive);
		}

		protected virtual void onSetActive(bool isActive)
		{
		}

		/// <summary>Whether the object itself is switched on (its parents may still be off).</summary>
		public bool isActive()
		{
			return gameObject.activeSelf;
		}

		/// <summary>The colour the object's outline is drawn in when gizmos are shown; nothing is drawn here.</summary>
		public void drawGizmos(Color color)
		{
			myGizmoColor = color;
		}

		public bool isAlive()
		{
			return !myIsDestroyed && gameObject != null;
		}

		public T AddComponent<T>() where T : Component
		{
			return gameObject.AddComponent<T>();
		}

		public void addDestroyHandler(HookHandler handler)
		{
			myDestroyHandlers.Add(handler);
		}

		/// <summary>As addDestroyHandler; the owner, when given, is who added it.</summary>
		public void addDestroyHandler(HookHandler handler, object owner)
		{
			addDestroyHandler(handler);
		}

		/// <summary>Listens to the event bus until this object is destroyed.</summary>
		public IListenerHolder listenEvents<T>(EventCallback<T> callback) where T : AbstractEvent
		{
			IListenerHolder holder = GameContext.eventBus.registerListener(callback);
			myListeners.Add(holder);
			return holder;
		}

		/// <summary>Runs the destroy handlers, drops the listeners and the GameObject with its children.</summary>
		public virtual void destroy()
		{
			if (myIsDestroyed)
				return;
			onDestroyed();
			UnityEngine.Object.Destroy(gameObject);
		}

		public static void destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}

		private void onDestroyed()
		{
			myIsDestroyed = true;
			foreach (BaseObject child in getChildren())
				child.onDestroyed();
			foreach (HookHandler handler in myDestroyHandlers.ToArray())
				handler();
			myDestroyHandlers.Clear();
			foreach (IListenerHolder holder in myListeners)
				holder.unlisten();
			myListeners.Clear();
			if (myEntity != null)
				GameContext.engine.destroyEntity(myEntity);
			detach();
		}

		private void OnDestroy()
		{
			if (!myIsDestroyed)
				onDestroyed();
		}

		public void loadFromFile(Str path)
		{
			_unSerializeImpl(JsonSerializer.createFromTextFile(path, true), true);
		}

		public void loadFromDirectFile(Str filePath)
		{
			_unSerializeImpl(JsonSerializer.createFromDirectFile(filePath.String), true);
		}

		/// <summary>
		/// Reads name, position (x, y, z), scale, "active" and the "children" (each created by its
		/// "type" and read the same way); then, when asked, onCreated runs with the children in place.
		/// </summary>
		protected virtual void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			string objectName = serializer.getString("name", null);
			if (objectName != null)
				name = objectName;
			transform.localPosition = new Vector3(serializer.getFloat("x", transform.localPosition.x), serializer.getFloat("y", transform.localPosition.y), serializer.getFloat("z", transform.localPosition.z));
			transform.localScale = new Vector3(serializer.getFloat("scaleX", transform.localScale.x), serializer.getFloat("scaleY", transform.localScale.y), 1f);
			JsonSerializer.Array children = serializer.getArray("children");
			if (children != null)
			{
				for (int i = 0; i < children.size(); i++)
				{
					JsonSerializer item = children.getItem(i);
					BaseObject child = createObject<BaseObject>(findType(item.getString("type", "BaseObject")), false);
					addChild(child, Vector3.zero);
					child._unSerializeImpl(item, true);
				}
			}
			if (!serializer.getBool("active", true))
				setActive(false);
			if (callOnCreate)
				onCreated();
		}

		private static Type findType(string typeName)
		{
			if (myTypes == null)
			{
				myTypes = new Dictionary<string, Type>();
				foreach (Type type in typeof(BaseObject).Assembly.GetTypes())
					if (typeof(BaseObject).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericType)
						myTypes[type.Name] = type;
			}
			Type result;
			if (!myTypes.TryGetValue(typeName, out result))
				throw new ArgumentException("unknown object type in layout: " + typeName);
			return result;
		}
	}
}
