/*
 * Runs the in-game level editor. Shortcuts, key presses, clicks, rubber-band boxes and drags
 * become selection changes, moves, clones, layer changes and dot edits on the current
 * EELevelObject. Almost every edit ends in SaveTempLevel, which writes a numbered JSON snapshot
 * under the persistent data path. Undo and Redo reload those snapshots asynchronously, then
 * re-enter the editor through SetEditorActive when LevelLoadedEvent fires. The selection lives in
 * selectedEntities and is mirrored in the drag service, hotzone alpha and the HUD window; layer
 * visibility and freeze flags decide what can be selected or dragged. Dots on blocker components
 * get Spot markers, kept in dotSpots and found by using the dot id as the spot name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using a;
using App.Settings;
using Behaviours;
using C;
using d;
using e;
using f;
using ni.animation;
using ni.animation.mesh;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.manuscript;
using ni.serialization;
using ni.ui;
using ni.ui.borders;
using ni.ui.dragdrop;
using ni.ui.shortcuts;
using ni.utils;
using ni.utils.debug.gizmos;
using ni.utils.messages;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace LevelEditing
{
	/// <summary>
	/// Passes itself as the IDotSpotListener to CreateSpotForDot, so a dragged dot spot reports its
	/// world position back to this instance.
	/// </summary>
	public class LevelEditor : BaseEditorObject, IDotSpotListener
	{
		/// <summary>
		/// Registers every shortcut and event listener once. The click, rubber-band and
		/// dot-selected listeners are each unhooked by a hook given to addHandler. The level-loaded
		/// listener removes itself after its first call.
		/// </summary>
		public LevelEditor() : base(null)
		{
			// The same four arrow keys are registered three times and told apart only by the three
			// boolean flags after the label. Clone shortcuts step 0.1 and have no finish callback,
			// because CloneSelection saves its own snapshot.
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.LeftArrow, Str.create("editor.clone.left"), false, true, false, new ActionCallback(CloneLeft), editorActiveCondition, false));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.RightArrow, Str.create("editor.clone.right"), false, true, false, new ActionCallback(CloneRight), editorActiveCondition, false));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.UpArrow, Str.create("editor.clone.up"), false, true, false, new ActionCallback(CloneUp), editorActiveCondition, false));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.DownArrow, Str.create("editor.clone.down"), false, true, false, new ActionCallback(CloneDown), editorActiveCondition, false));
			// Move shortcuts pass true and a finish callback. The move callback only nudges; the
			// paired Finish method saves the snapshot, so nudging never writes history by itself.
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.LeftArrow, Str.create("editor.move.shift.left"), false, false, true, new ActionCallback(MoveShiftLeft), editorActiveCondition, true, new ActionCallback(FinishMoveShiftLeft)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.RightArrow, Str.create("editor.move.shift.right"), false, false, true, new ActionCallback(MoveShiftRight), editorActiveCondition, true, new ActionCallback(FinishMoveShiftRight)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.UpArrow, Str.create("editor.move.shift.up"), false, false, true, new ActionCallback(MoveShiftUp), editorActiveCondition, true, new ActionCallback(FinishMoveShiftUp)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.DownArrow, Str.create("editor.move.shift.down"), false, false, true, new ActionCallback(MoveShiftDown), editorActiveCondition, true, new ActionCallback(FinishMoveShiftDown)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.LeftArrow, Str.create("editor.move.left"), false, false, false, new ActionCallback(MoveLeft), editorActiveCondition, true, new ActionCallback(FinishMoveLeft)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.RightArrow, Str.create("editor.move.right"), false, false, false, new ActionCallback(MoveRight), editorActiveCondition, true, new ActionCallback(FinishMoveRight)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.UpArrow, Str.create("editor.move.up"), false, false, false, new ActionCallback(MoveUp), editorActiveCondition, true, new ActionCallback(FinishMoveUp)));
			GameContext.shortcutManager.addShortcut(new Shortcut(KeyCode.DownArrow, Str.create("editor.move.down"), false, false, false, new ActionCallback(MoveDown), editorActiveCondition, true, new ActionCallback(FinishMoveDown)));

			// Both layer swaps pass a null condition. They check only the HUD mode inside
			// SwapLayerDown and SwapLayerUp, and need no current entity.
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.swaplayer.down"), new ActionCallback(SwapLayerDown), null, false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.swaplayer.up"), new ActionCallback(SwapLayerUp), null, false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.move.upinlayer"), new ActionCallback(MoveUpInLayer), editorActiveCondition, false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.move.downinlayer"), new ActionCallback(MoveDownInLayer), editorActiveCondition, false);

			// The camera actions use their own conditions. Each condition is true whenever the
			// editor is on and no level is loading.
			GameContext.shortcutManager.registerShortcutAction(OriginalPositionShortcut, new ActionCallback(ResetLevelPosition), originalPositionCondition, true);
			GameContext.shortcutManager.registerShortcutAction(ZoomOutShortcut, new ActionCallback(ZoomOut), zoomOutCondition, true);
			GameContext.shortcutManager.registerShortcutAction(ZoomInShortcut, new ActionCallback(ZoomIn), zoomInCondition, true);

			// The editor's other named actions (keys in Config/shortcuts), while it is on.
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.entity.place"), new ActionCallback(PlacePaletteEntity), originalPositionCondition, false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.level.next"), new ActionCallback(OpenNextLevel), originalPositionCondition, false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.level.previous"), new ActionCallback(OpenPreviousLevel), originalPositionCondition, false);
			// Toggles the border: it is shown when it does not exist yet or is inactive, and
			// hidden otherwise.
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.border"), new ActionCallback(() => SetBorderVisible(editorBorder == null || !editorBorder.isActive())), originalPositionCondition, false);
			// Re-reads this level's stored freeze and hide settings for every layer, undoing any
			// layer toggles made since.
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.layers.level"), new ActionCallback(() => { ApplyFreezeLayers(); ApplyHideLayers(); }), originalPositionCondition, false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.templevel.save"), new ActionCallback(SaveTempLevelFile), originalPositionCondition, false);
			// The load action is offered only while the file written by SaveTempLevelFile exists.
			// LoadTempLevel then asks the level manager for it by its resource-relative name.
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.templevel.load"), new ActionCallback(LoadTempLevel), () => originalPositionCondition() && File.Exists("Assets/Resources/Common/Data/Levels/tempLevel.txt"), false);
			GameContext.shortcutManager.registerShortcutAction(Str.create("editor.templevel.delete"), new ActionCallback(DeleteTempLevelFile), originalPositionCondition, false);

			// Every layer starts visible and unfrozen. The editor's flag sets cover indices 0 to
			// the layer count less one.
			for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
			{
				layerVisibility.set(i, true);
				layerFrozen.set(i, false);
			}

			// The holder is kept in a local so the hook below can unlisten it.
			IListenerHolder mouseClickListener = GameContext.eventBus.registerListener<MouseClickEvent>(OnMouseClick);

			// Declared as null before the lambda so the lambda can capture the holder and unlisten
			// it on the first LevelLoadedEvent. The guide is therefore set only for the first load
			// after construction.
			IListenerHolder levelLoadedListener = null;
			levelLoadedListener = GameContext.eventBus.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent ev)
			{
				levelLoadedListener.unlisten();
				// The technical guide is shown unless the ShowTechnicalUI setting is stored as
				// false.
				this.SetGuideVisible(EditorSettings.getBool("ShowTechnicalUI", true));
			});

			// Each of the three listeners gets its own hook handler that unlistens it.
			addHandler(new HookHandler(delegate()
			{
				mouseClickListener.unlisten();
			}), null);

			IListenerHolder rubberBandListener = GameContext.eventBus.registerListener<RubberBandSelectionEvent>(OnRubberBandSelection);
			addHandler(new HookHandler(delegate()
			{
				rubberBandListener.unlisten();
			}), null);

			IListenerHolder dotSelectedListener = GameContext.eventBus.registerListener<DotSelectedEvent>(OnDotSelected);
			addHandler(new HookHandler(delegate
			{
				dotSelectedListener.unlisten();

			}), null);
		}

		/// <summary>
		/// Requires a current entity in the editor session, so the move and clone callbacks can use
		/// getCurrentEntity without a null check.
		/// </summary>
		private static readonly ArrivalCondition editorActiveCondition = new ArrivalCondition(delegate()
		{
			return !isLevelLoading && !GameContext.isEditorKeysLocked && GameContext.isEditorMode() && EditorSession.getInstance().getCurrentEntity() != null;
		});

		/// <summary>
		/// This and the two zoom conditions test the same thing: editor mode on and no level
		/// loading.
		/// </summary>
		private static readonly ArrivalCondition originalPositionCondition = new ArrivalCondition(delegate()
		{
			return GameContext.isEditorMode() && !isLevelLoading;
		});

		private static readonly ArrivalCondition zoomOutCondition = new ArrivalCondition(delegate()
		{
			return GameContext.isEditorMode() && !isLevelLoading;
		});

		private static readonly ArrivalCondition zoomInCondition = new ArrivalCondition(delegate()
		{
			return GameContext.isEditorMode() && !isLevelLoading;
		});

		/// <summary>
		/// These three jobs all rebuild the level graph. The cast expects the current level to be
		/// an EELevelObject.
		/// </summary>
		private static readonly JobCallback zoomOutJob = new JobCallback(delegate()
		{
			((EELevelObject)LevelObject.getLevelObject()).buildGraph();
		});

		private static readonly JobCallback zoomInJob = new JobCallback(delegate()
		{
			((EELevelObject)LevelObject.getLevelObject()).buildGraph();
		});

		private static readonly JobCallback graphRebuildJob = new JobCallback(delegate()
		{
			((EELevelObject)LevelObject.getLevelObject()).buildGraph();
		});

		/// <summary>
		/// Static, so the clipboard outlives this editor instance. It holds detached copies of
		/// entities, parented to clipboardHolder, not the entities still in the level.
		/// </summary>
		private static readonly BoolFlagSet<GameEntity> clipboard = new BoolFlagSet<GameEntity>(8);

		public EditorWindow HudWindow;

		/// <summary>
		/// Marker spots for dots. Each spot's name is the dot id as a string, which is how
		/// RemoveSpotForDot, FindSpotForDot and NotifyDotSelected find it.
		/// </summary>
		private readonly BoolFlagSet<Spot> dotSpots = new BoolFlagSet<Spot>(8);
		private readonly BoolFlagSet<bool> layerVisibility = new BoolFlagSet<bool>(8);
		private readonly BoolFlagSet<bool> layerFrozen = new BoolFlagSet<bool>(8);

		/// <summary>
		/// New, filled and pasted entities go into this layer. Alt+O sorts it and the layer swaps
		/// move it.
		/// </summary>
		private int currentLayer = 0;

		private readonly List<GameEntity> selectedEntities = new List<GameEntity>();
		/// <summary>
		/// Reset to true in SetEditorActive. When false, Ctrl+S shows an info window and SaveLevel
		/// returns without writing.
		/// </summary>
		public bool canSave = true;
		/// <summary>
		/// Uniform scale of the level object. Placement and drag deltas are divided by it. ZoomOut
		/// stops at 0.05; ZoomIn has no upper bound.
		/// </summary>
		private float zoom = 1f;
		private Vector3 lastDragPoint = Vector3.zero;
		private static readonly Str ZoomOutShortcut = Str.create("camera.zoom.out");
		private static readonly Str ZoomInShortcut = Str.create("camera.zoom.in");
		private static readonly Str OriginalPositionShortcut = Str.create("editor.original.level.position");

		/// <summary>
		/// Created on the first request to show it, then only shown or hidden.
		/// </summary>
		private MeshAnimator guideAnimator;
		private BorderTiled editorBorder;

		/// <summary>
		/// Static, and replaced each time SetEditorActive enters the editor.
		/// </summary>
		public static RubberBand selectionBand;

		/// <summary>
		/// The pending ShowNearestSpot job, kept so that a newer request cancels it first.
		/// </summary>
		private ScheduledJob nearestSpotJob;

		/// <summary>
		/// Set when an Alt-drag has made its clones. It stays set until the drop, so one drag
		/// clones only once.
		/// </summary>
		private bool isCloneDragging;

		public bool IsUnsaved()
		{
			return hasUnsavedChanges;
		}

		public bool IsHistoryBusy()
		{
			return historyBusy;
		}

		public void SetHistoryBusy(bool isBusy)
		{
			historyBusy = isBusy;
		}

		/// <summary>
		/// Hiding never creates the guide. The first show loads the animator from FeatureFlags,
		/// sets it to 0.3 alpha and sequence 0, and places it at local z -300 under the level
		/// object.
		/// </summary>
		public void SetGuideVisible(bool visible)
		{
			if (visible && guideAnimator == null)
			{
				guideAnimator = (MeshAnimator) AnimatorRegistry.createFromResource(FeatureFlags.getEditorGuideAnimator(), false, false);
				guideAnimator.rendererHolder.setAlpha(0.3f);
				guideAnimator.rendererHolder.updateShader();
				guideAnimator.setSequence(0, SequenceSwitchType.Normal);
				LevelObject.getLevelObject().addChild(guideAnimator, default(Vector3), false);
				guideAnimator.transform.localPosition = new Vector3(0f, 0f, -300f);
			}
			// The alive check covers a guide animator that has been destroyed since it was stored.
			if (guideAnimator != null && guideAnimator.isAlive())
			{
				guideAnimator.setActive(visible);
			}
		}

		/// <summary>
		/// The border is created once and reused. setSizeAndPosition runs on every show, so it
		/// follows the level's current size.
		/// </summary>
		public void SetBorderVisible(bool visible)
		{
			if (visible)
			{
				if (editorBorder == null)
				{
					editorBorder = BaseObject.createObject<BorderTiled>(null, false);
					editorBorder.name = "EditorBorder";
					LevelObject.getLevelObject().addChild(editorBorder, new Vector3(0f, 0f, -300f), false);
					editorBorder.initialize(FeatureFlags.getEditorBorderTexture(), FeatureFlags.getEditorBorderTileSize(), FeatureFlags.getEditorBorderWidth());
				}
				editorBorder.show();
				editorBorder.setSizeAndPosition();
				return;
			}
			if (editorBorder != null)
			{
				editorBorder.hide();
			}
		}

		/// <summary>
		/// Static flag read by every shortcut condition and event handler, so input is ignored
		/// while a level loads.
		/// </summary>
		public static bool isLevelLoading = false;

		public Dot selectedDot;

		/// <summary>
		/// Clones each selected entity 0.1 units to the left in its own layer, selects the clones,
		/// refreshes the HUD and saves a snapshot.
		/// </summary>
		private void CloneLeft()
		{
			CloneSelection(new Vector2(-0.1f, 0f), true, true);
		}

		private void CloneRight()
		{
			CloneSelection(new Vector2(0.1f, 0f), true, true);
		}

		private void CloneUp()
		{
			CloneSelection(new Vector2(0f, 0.1f), true, true);
		}

		private void CloneDown()
		{
			CloneSelection(new Vector2(0f, -0.1f), true, true);
		}

		/// <summary>
		/// With fast set, NudgeEntity multiplies the step by 10, so each call moves the session's
		/// current entity by 0.1 instead of 0.01.
		/// </summary>
		private void MoveShiftLeft()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, true, -0.01f, 0f);
			HudWindow.updateTransformProperty();
		}

		/// <summary>
		/// Saves one snapshot after the nudging ends. The same holds for every Finish method below.
		/// </summary>
		private void FinishMoveShiftLeft()
		{
			SaveTempLevel(true);
		}

		private void MoveShiftRight()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, true, 0.01f, 0f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveShiftRight()
		{
			SaveTempLevel(true);
		}

		private void MoveShiftUp()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, true, 0f, 0.01f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveShiftUp()
		{
			SaveTempLevel(true);
		}

		private void MoveShiftDown()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, true, 0f, -0.01f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveShiftDown()
		{
			SaveTempLevel(true);
		}

		/// <summary>
		/// The plain moves step 0.01 per call and act on the session's current entity, which need
		/// not be in selectedEntities.
		/// </summary>
		private void MoveLeft()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, false, -0.01f, 0f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveLeft()
		{
			SaveTempLevel(true);
		}

		private void MoveRight()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, false, 0.01f, 0f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveRight()
		{
			SaveTempLevel(true);
		}

		private void MoveUp()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, false, 0f, 0.01f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveUp()
		{
			SaveTempLevel(true);
		}

		private void MoveDown()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			NudgeEntity(current, false, 0f, -0.01f);
			HudWindow.updateTransformProperty();
		}

		private void FinishMoveDown()
		{
			SaveTempLevel(true);
		}

		/// <summary>
		/// Acts only in HUD mode B. Layer 0 has nothing below it. The layer's contents swap with
		/// the one below, and the current layer follows them, so layer 3 becomes layer 2 and stays
		/// selected.
		/// </summary>
		private void SwapLayerDown()
		{
			if (HudWindow.getMode() == EditorMode.B)
			{
				EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
				int layer = GetCurrentLayer();
				if (layer > 0)
				{
					lvl.swapLayers(layer, layer - 1);
					lvl.updateZOrder();
					SetCurrentLayer(layer - 1, true);
					SaveTempLevel(true);
					// Z order is updated both before and after the snapshot.
					lvl.updateZOrder();
				}
			}
		}

		/// <summary>
		/// The top layer is the layer count less one, so it cannot move up.
		/// </summary>
		private void SwapLayerUp()
		{
			if (HudWindow.getMode() == EditorMode.B)
			{
				EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
				int layer = GetCurrentLayer();
				if (layer < FeatureFlags.getLayersCount() - 1)
				{
					lvl.swapLayers(layer, layer + 1);
					lvl.updateZOrder();
					SetCurrentLayer(layer + 1, true);
					SaveTempLevel(true);
					lvl.updateZOrder();
				}
			}
		}

		/// <summary>
		/// Reorders the session's current entity within its layer, saves a snapshot, then refreshes
		/// z order.
		/// </summary>
		private void MoveUpInLayer()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
			lvl.moveEntityUpOnLayer(current);
			SaveTempLevel(true);
			lvl.updateZOrder();
		}

		private void MoveDownInLayer()
		{
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
			lvl.moveEntityDownOnLayer(current);
			SaveTempLevel(true);
			lvl.updateZOrder();
		}

		/// <summary>
		/// Static list of snapshot numbers, oldest first. The last entry is the state on screen, so
		/// Undo needs at least two.
		/// </summary>
		private static readonly List<int> undoHistory = new List<int>();

		/// <summary>
		/// Snapshot numbers popped by Undo. Any new SaveTempLevel clears it.
		/// </summary>
		private static readonly List<int> redoHistory = new List<int>();

		/// <summary>
		/// Restores scale 1 and centres the level in x and y, keeping its current z.
		/// </summary>
		private void ResetLevelPosition()
		{
			zoom = 1f;
			LevelObject.getLevelObject().transform.localScale = new Vector3(zoom, zoom, 1f);
			LevelObject.getLevelObject().transform.localPosition = new Vector3(0f, 0f, LevelObject.getLevelObject().transform.localPosition.z);
		}

		/// <summary>
		/// Steps the zoom down by 0.05 with a floor of 0.05. From 0.1 one press gives 0.05, and a
		/// second press stays at 0.05. The graph is rebuilt in a job after the rescale.
		/// </summary>
		private void ZoomOut()
		{
			zoom -= 0.05f;
			if (zoom < 0.05f)
			{
				zoom = 0.05f;
			}
			LevelObject.getLevelObject().transform.localScale = new Vector3(zoom, zoom, 1f);
			GameContext.jobScheduler.schedule(0, zoomOutJob, "BuildGraphJob", false, 0);
		}

		/// <summary>
		/// Steps the zoom up by 0.05 with no limit, then rebuilds the graph through a job.
		/// </summary>
		private void ZoomIn()
		{
			zoom += 0.05f;
			LevelObject.getLevelObject().transform.localScale = new Vector3(zoom, zoom, 1f);
			GameContext.jobScheduler.schedule(0, zoomInJob, "BuildGraphJob", false, 0);
		}

		/// <summary>
		/// Each moved entity takes on the destination layer's frozen and visible state, so it
		/// matches its new neighbours. No snapshot is saved here; the caller saves one.
		/// </summary>
		private void MoveSelectionToLayer(int layer)
		{
			foreach (GameEntity current in selectedEntities)
			{
				EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
				lvl.changeEntityLayer(layer, current);
				SetEntityFrozen(current, IsLayerFrozen(layer));
				SetEntityVisible(current, IsLayerVisible(layer));
				lvl.updateZOrder();
			}
		}

		public bool IsLayerFrozen(int layer)
		{
			return layerFrozen.get(layer);
		}

		public bool IsCurrentLayerFrozen()
		{
			return IsLayerFrozen(currentLayer);
		}

		/// <summary>
		/// Setting keys look like "Level7_FreezeLayer2". A missing key counts as frozen, so a layer
		/// with no stored setting ends up frozen.
		/// </summary>
		public void ApplyFreezeLayers()
		{
			int levelNum = LevelObject.getLevelObject().getLevelNum();
			for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
			{
				bool isFrozen = EditorSettings.getBool("Level" + levelNum + "_FreezeLayer" + i, true);
				SetLayerFrozen(i, isFrozen);
			}
		}

		/// <summary>
		/// A missing "Level&lt;n&gt;_HideLayer&lt;i&gt;" key counts as not hidden, so such layers
		/// stay visible.
		/// </summary>
		public void ApplyHideLayers()
		{
			int levelNum = LevelObject.getLevelObject().getLevelNum();
			for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
			{
				bool isHidden = EditorSettings.getBool("Level" + levelNum + "_HideLayer" + i, false);
				SetLayerVisible(i, !isHidden);
			}
		}

		/// <summary>
		/// With no EELevelObject loaded, even the flag is left unchanged. Otherwise every entity on
		/// the layer gets its collider state set to match.
		/// </summary>
		public void SetLayerFrozen(int layer, bool frozen)
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null)
			{
				return;
			}
			layerFrozen.set(layer, frozen);
			List<GameEntity> list = level.getEntities(layer);
			for (int i = 0; i < list.Count; i++)
			{
				SetEntityFrozen(list[i], frozen);
			}
		}

		/// <summary>
		/// Freezing removes the collider from the entity's object and from its spot, so clicks and
		/// drags no longer reach it. Unfreezing adds both back. Entities without either component
		/// are left alone.
		/// </summary>
		public void SetEntityFrozen(Entity entity, bool frozen)
		{
			TransformDataComponent2 transformData = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			if (transformData != null)
			{
				BaseObject baseObject = transformData.getBaseObject();
				if (frozen)
				{
					baseObject.removeCollider();
				}
				else
				{
					baseObject.addCollider();
				}
			}
			SpotComponent spotComponent = entity.getComponent<SpotComponent>(SpotComponent.TypeId);
			if (spotComponent != null)
			{
				Spot spot = spotComponent.Spot;
				if (frozen)
				{
					spot.removeCollider();
				}
				else
				{
					spot.addCollider();
				}
			}
		}

		/// <summary>
		/// Returns null both for no selection and for several selected entities.
		/// </summary>
		public GameEntity GetSingleSelectedEntity()
		{
			if (selectedEntities.Count == 1)
			{
				return selectedEntities[0];
			}
			return null;
		}

		/// <summary>
		/// Returns the live list, so changes a caller makes change the editor's selection.
		/// </summary>
		public List<GameEntity> GetSelectedEntities()
		{
			return selectedEntities;
		}

		public int GetSelectionCount()
		{
			return selectedEntities.Count;
		}

		public bool IsLayerVisible(int layer)
		{
			return layerVisibility.get(layer);
		}

		public bool IsCurrentLayerVisible()
		{
			return IsLayerVisible(currentLayer);
		}

		/// <summary>
		/// With no EELevelObject loaded, the flag is left unchanged, as in SetLayerFrozen.
		/// </summary>
		public void SetLayerVisible(int layer, bool visible)
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null)
			{
				return;
			}
			layerVisibility.set(layer, visible);
			List<GameEntity> list = level.getEntities(layer);
			for (int i = 0; i < list.Count; i++)
			{
				SetEntityVisible(list[i], visible);
			}
		}

		/// <summary>
		/// A spot stays hidden when the GlobalShowSpotsCheckbox setting is false, even on a visible
		/// layer.
		/// </summary>
		public void SetEntityVisible(Entity entity, bool visible)
		{
			TransformDataComponent2 graphics = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			if (graphics != null)
			{
				graphics.getBaseObject().setActive(visible);
			}
			SpotComponent spotComponent = entity.getComponent<SpotComponent>(SpotComponent.TypeId);
			if (spotComponent != null)
			{
				spotComponent.Spot.setActive(visible && EditorSettings.getBool("GlobalShowSpotsCheckbox", true));
			}
		}

		/// <summary>
		/// Static parent for clipboard objects, created on first use and moved to the persistent
		/// root.
		/// </summary>
		private static BaseObject clipboardHolder;

		private static BaseObject GetClipboardHolder()
		{
			if (clipboardHolder == null)
			{
				clipboardHolder = BaseObject.createObject<BaseObject>(null, true);
				clipboardHolder.name = "LevelEditorClipboardHolder";
				GameContext.moveToPersistentRoot(clipboardHolder);
			}
			return clipboardHolder;
		}

		/// <summary>
		/// Destroys the previous clipboard entities first. CloneSelection then swaps the selection
		/// for fresh clones at the same spots. The loop below moves those clones out of the level
		/// into the holder, so the level keeps the originals unchanged. Clones without a
		/// TransformDataComponent2 are not taken and stay in the level.
		/// </summary>
		private void CopySelection()
		{
			for (int i = 0; i < clipboard.size(); i++)
			{
				GameEntity entity = clipboard.get(i);
				GameContext.engine.destroyEntity(entity);
			}
			CloneSelection(Vector2.zero, false, false);
			EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
			clipboard.clear();
			for (int i = 0; i < selectedEntities.Count; i++)
			{
				GameEntity selectedEntity = selectedEntities[i];
				TransformDataComponent2 graphics = selectedEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				if (graphics != null)
				{
					clipboard.add(selectedEntity);
					lvl.removeEntity(selectedEntity);
					graphics.getBaseObject().setActive(false);
					// The clone is hidden and kept under the holder at its level position, which
					// PasteClipboard copies from.
					GetClipboardHolder().addChild(graphics.getBaseObject(), graphics.getPosition(), false);
				}
			}
			ClearSelection(false);
		}

		/// <summary>
		/// Each paste clones the clipboard entries again, so the same copy can be pasted many
		/// times. Every clone goes into currentLayer, whatever layer its source came from, at the
		/// same position, and is selected only if that layer is selectable.
		/// </summary>
		private void PasteClipboard()
		{
			ClearSelection(false);
			EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
			for (int i = 0; i < clipboard.size(); i++)
			{
				GameEntity entity = CloneEntity(clipboard.get(i), default(Vector2));
				lvl.addEntity(currentLayer, entity);
				AddToSelection(entity, false, false);
				TransformDataComponent2 graphics = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				if (graphics != null)
				{
					graphics.getBaseObject().setActive(true);
				}
			}
			lvl.updateZOrder();

			RefreshSelection();
			SaveTempLevel(true);

			// The graph is rebuilt in a job after the snapshot is written.
			GameContext.jobScheduler.schedule(0, new JobCallback(delegate
			{
				lvl.buildGraph();
			}), "buildGraph", false, 0);
		}

		/// <summary>
		/// The order of checks matters. Delete with a selected dot removes only that dot and
		/// returns, so it never reaches the entity deletion in ApplyKeyToEntity. Other keys can
		/// match several blocks below.
		/// </summary>
		private void ProcessEditKeys(KeyDownEvent keyEvent)
		{
			if (GameContext.isEditorKeysLocked)
			{
				return;
			}
			EditorSession c = EditorSession.getInstance();
			Entity current = c.getCurrentEntity();

			// The current entity must have a BlockerComponent, since removeDot is called on it
			// directly.
			if (keyEvent.myKeyCode == KeyCode.Delete && current != null && selectedDot != null)
			{
				RemoveSpotForDot(selectedDot);
				current.getComponent<BlockerComponent>(BlockerComponent.TypeId).removeDot(selectedDot);
				ClearSelectedDot();
				HudWindow.updateStatus();

				SaveTempLevel(true);
				return;
			}
			if (keyEvent.myKeyCode == KeyCode.Insert || (GameContext.windowManager.isAnyControlPressed() && keyEvent.myKeyCode == KeyCode.I))
			{
				if (current != null)
				{
					BlockerComponent u = current.getComponent<BlockerComponent>(BlockerComponent.TypeId);
					if (u != null)
					{
						Dot dot = new Dot();
						dot.myId = GameContext.takeNextDotId();
						InteractionComponent gameObject = current.getComponent<InteractionComponent>(InteractionComponent.TypeId);
						dot.myOwner = gameObject.getName();
						u.addDot(dot);

						CreateSpotForDot(current, dot, this);
						dot.myIsLocalDot = true;

						BlockerComponent.takeDotId(dot);

						NotifyDotSelected(dot);
						SaveTempLevel(true);
						return;
					}
				}
			}
			// Ctrl+C needs a selection. Ctrl+V always pastes, even from an empty clipboard.
			if (selectedEntities.Count > 0 && GameContext.windowManager.isAnyControlPressed() && keyEvent.myKeyCode == KeyCode.C)
			{
				CopySelection();
				return;
			}
			if (GameContext.windowManager.isAnyControlPressed() && keyEvent.myKeyCode == KeyCode.V)
			{
				PasteClipboard();
				return;
			}
			// Ctrl+[ and Ctrl+] move the selection to the bottom or top of the layer order. There
			// is no return here, so later checks still run for the same key.
			if (selectedEntities.Count > 0 && GameContext.windowManager.isAnyControlPressed())
			{
				if (keyEvent.myKeyCode == KeyCode.LeftBracket)
				{
					EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
					lvl.moveEntitiesTopDownOnLayers(selectedEntities);
					lvl.updateZOrder();
					SaveTempLevel(true);
				}
				else if (keyEvent.myKeyCode == KeyCode.RightBracket)
				{
					EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
					lvl.moveEntitiesTopUpOnLayers(selectedEntities);
					lvl.updateZOrder();
					SaveTempLevel(true);
				}
			}
			// Alt+minus or Alt+plus moves each selected entity down or up one layer. Entities
			// already on layer 0 or the top layer stay put. A snapshot is saved for every entity
			// that moves.
			if (selectedEntities.Count > 0 && GameContext.windowManager.isAnyAltPressed())
			{
				if (keyEvent.myKeyCode == KeyCode.Minus || keyEvent.myKeyCode == KeyCode.KeypadMinus)
				{
					for (int i = 0; i < selectedEntities.Count; i++)
					{
						int layer = selectedEntities[i].getComponent<LayerState>(LayerState.TypeId).layerNumber;
						if (layer > 0)
						{
							EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
							lvl.changeEntityLayer(layer - 1, selectedEntities[i]);
							SetEntityFrozen(selectedEntities[i], IsLayerFrozen(layer - 1));
							SetEntityVisible(selectedEntities[i], IsLayerVisible(layer - 1));
							SaveTempLevel(true);
							lvl.updateZOrder();
						}
					}
				}
				else if (keyEvent.myKeyCode == KeyCode.Equals || keyEvent.myKeyCode == KeyCode.KeypadPlus)
				{
					for (int i = 0; i < selectedEntities.Count; i++)
					{
						int layer = selectedEntities[i].getComponent<LayerState>(LayerState.TypeId).layerNumber;
						if (layer < FeatureFlags.getLayersCount() - 1)
						{
							EELevelObject lvl = (EELevelObject) LevelObject.getLevelObject();
							lvl.changeEntityLayer(layer + 1, selectedEntities[i]);
							SetEntityFrozen(selectedEntities[i], IsLayerFrozen(layer + 1));
							SetEntityVisible(selectedEntities[i], IsLayerVisible(layer + 1));
							SaveTempLevel(true);
							lvl.updateZOrder();
						}
					}
				}
			}
			bool isLayerKey = false;
			// Number keys pick the level's layers (0 up to the layer count less one; a key past
			// them does nothing) and also move the whole selection there. Only
			// one snapshot is saved, after the loop.
			for (int i = 0; i < LayerKeys.Length; i++)
			{
				if (LayerKeys[i] == keyEvent.myKeyCode && i < FeatureFlags.getLayersCount())
				{
					isLayerKey = true;
					this.SetCurrentLayer(i, true);
					MoveSelectionToLayer(i);
				}
			}
			if (isLayerKey)
			{
				SaveTempLevel(true);
			}

			// Iterates backwards because the Delete case calls Deselect, which removes the entity
			// from selectedEntities. Walking from the end keeps the remaining indices valid.
			for (int i = selectedEntities.Count - 1; i >= 0; i--)
			{
				GameEntity entity = selectedEntities[i];
				ApplyKeyToEntity(keyEvent, entity);
			}

			// Mirroring and deleting change the blocking shape, so the graph is rebuilt after 100
			// of the scheduler's units. This happens even when nothing was selected.
			if (keyEvent.myKeyCode == KeyCode.Home || keyEvent.myKeyCode == KeyCode.End || keyEvent.myKeyCode == KeyCode.Delete)
			{
				GameContext.jobScheduler.schedule(100, graphRebuildJob, "BuildGraphJob", false, 0);
			}
		}

		public int GetCurrentLayer()
		{
			return currentLayer;
		}

		/// <summary>
		/// No range check is made. The HUD status refreshes only in mode B.
		/// </summary>
		public void SetCurrentLayer(int layer, bool refreshWindow = true)
		{
			currentLayer = layer;
			if (refreshWindow && HudWindow.getMode() == EditorMode.B)
			{
				HudWindow.updateStatus();
			}
		}

		/// <summary>
		/// Always returns false. Delete refreshes the HUD only while deselecting the last selected
		/// entity, so a multi-delete refreshes once. Home mirrors x around the level origin,
		/// turning x = 3 into -3, and End mirrors y the same way.
		/// </summary>
		private bool ApplyKeyToEntity(KeyDownEvent keyEvent, GameEntity entity)
		{
			EELevelObject level = (EELevelObject)LevelObject.getLevelObject();
			switch (keyEvent.myKeyCode)
			{
				// The object is destroyed before the entity itself, after leaving the level lists
				// and z order.
				case KeyCode.Delete:
					{
						Deselect(entity, selectedEntities.Count == 1);
						level.removeEntity(entity);
						entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().destroy();
						level.updateZOrder();
						GameContext.engine.destroyEntity(entity);
						SaveTempLevel(true);
						break;
					}
				case KeyCode.Home:
					{
						TransformDataComponent2 gr = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
						gr.x = -gr.x;
						SaveTempLevel(true);
						break;
					}
				case KeyCode.End:
					{
						TransformDataComponent2 gr = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
						gr.y = -gr.y;
						SaveTempLevel(true);
						break;
					}
				// H sets tiling 150 by 180 on the entity's renderer, then updates the shader.
				case KeyCode.H:
					{
						TransformDataComponent2 gr = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
						gr.getBaseObject().rendererHolder.tiling(150f, 180f);
						gr.getBaseObject().rendererHolder.updateShader();
						SaveTempLevel(true);
						break;
					}
			}
			return false;
		}

		/// <summary>
		/// Offsets are in level units and are not divided by zoom, unlike drag deltas. fast turns
		/// -0.01 into -0.1.
		/// </summary>
		private void NudgeEntity(Entity entity, bool fast, float deltaX, float deltaY)
		{
			if (fast)
			{
				deltaX *= 10f;
				deltaY *= 10f;
			}
			TransformDataComponent2 gr = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			gr.x += deltaX;
			gr.y += deltaY;
		}

		/// <summary>
		/// Main key entry point. The switch handles the global combinations; then ProcessEditKeys
		/// runs for every key, including those already handled above.
		/// </summary>
		public void HandleKeyPress(KeyDownEvent keyEvent)
		{
			switch (keyEvent.myKeyCode)
			{
				case KeyCode.S:
					{
						if (GameContext.windowManager.isAnyControlPressed())
						{
							if (canSave)
							{
								// SaveLevel runs with no callback. When saving is blocked, an info
								// window opens instead.
								SaveLevel(null);
							}
							else
							{
								InfoWindow infoWindow = GameContext.windowManager.openWindowWithFog<InfoWindow>(FeatureFlags.getEditorInfoWindowPath(), WindowType.System,null);
								infoWindow.setHeadText("Уровень не может быть сохранен!");
								infoWindow.setInfoText("Необходимо перезагрузить уровень или перезайти в редактор");
							}
						}
						break;
					}
				case KeyCode.F:
					{
						// Fills the screen with the palette type, then saves one snapshot for the
						// whole fill.
						if (GameContext.windowManager.isAnyControlPressed() && !Str.isNullOrEmpty(HudWindow.getPaletteType()))
						{
							FillScreenWithEntity(HudWindow.getPaletteType());
							SaveTempLevel(true);
						}
						break;
					}
				case KeyCode.A:
					{
						// Ctrl+A selects every entity on every layer. Holding Shift as well forces
						// frozen and hidden layers into the selection too.
						if (GameContext.windowManager.isAnyControlPressed())
						{
							bool force = GameContext.windowManager.isAnyShiftPressed();
							ClearSelection(true);
							EELevelObject level = (EELevelObject) LevelObject.getLevelObject();
							for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
							{
								List<GameEntity> entities = level.getEntities(i);
								SelectMany(entities, force, true);
							}
						}
						break;
					}
				case KeyCode.Z:
					{
						if (GameContext.windowManager.isAnyControlPressed())
						{
							// The selection is cleared first because undo and redo reload the
							// level, replacing its entities.
							ClearSelection(true);
							if (GameContext.windowManager.isAnyShiftPressed())
							{
								Redo();
							}
							else
							{
								Undo();
							}
						}
						break;
					}
				case KeyCode.O:
					{
						// Alt+O sorts only the current layer, in mode B. Ctrl+O sorts all layers,
						// saves the snapshot, then refreshes z order for the whole level.
						if (GameContext.windowManager.isAnyAltPressed() && HudWindow.getMode() == EditorMode.B)
						{
							EELevelObject level = (EELevelObject) LevelObject.getLevelObject();
							int layer = GetCurrentLayer();
							// Sorts the current layer by Y. The Ctrl branch below sorts every layer.
							if (layer < FeatureFlags.getLayersCount())
							{
								level.getEntities(layer).Sort(new YOrderComparer<GameEntity>());
								level.updateZOrder(layer);
								SaveTempLevel(true);
							}
						}
						else if (GameContext.windowManager.isAnyControlPressed() && HudWindow.getMode() == EditorMode.B)
						{
							EELevelObject level = (EELevelObject) LevelObject.getLevelObject();
							for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
							{
								level.getEntities(i).Sort(new YOrderComparer<GameEntity>());
							}
							SaveTempLevel(true);
							level.updateZOrder();
						}
						break;
					}
			}
			ProcessEditKeys(keyEvent);
		}

		/// <summary>
		/// Spot types are skipped, since their entities are not placed this way. Each cell adds
		/// four entities mirrored across both axes, so the area from the origin to the camera's
		/// top-right corner is filled on every side.
		/// </summary>
		private void FillScreenWithEntity(Str typeName)
		{
			if (EELevelObject.getSpotTypeNames().IndexOf(typeName) != -1)
			{
				return;
			}
			Vector3 tileSize = default(Vector3);
			// Tiles the screen from the origin outward into all four quadrants. The step size is
			// unknown until the first entity exists, so tileSize starts at zero and is set inside
			// the first pass.
			for (float y = 0f; y < CameraUtils.getRightTopPoint().y; y += tileSize.y)
			{
				for (float x = 0f; x < CameraUtils.getRightTopPoint().x; x += tileSize.x)
				{
					GameEntity entity = CreateEntity(typeName);
					if (tileSize == default(Vector3))
					{
						tileSize = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().getCollider().bounds.size;
					}
					// For a 2 by 1 tile at x = 0 and y = 0, the four centres are (1, 0.5), (1,
					// -0.5), (-1, 0.5) and (-1, -0.5). The next x is 2, giving centres at x = ±3.
					AddEntityAt(entity, x + tileSize.x / 2f, y + tileSize.y / 2f);

					entity = CreateEntity(typeName);
					AddEntityAt(entity, x + tileSize.x / 2f, -y - tileSize.y / 2f);

					entity = CreateEntity(typeName);
					AddEntityAt(entity, -x - tileSize.x / 2f, y + tileSize.y / 2f);

					entity = CreateEntity(typeName);
					AddEntityAt(entity, -x - tileSize.x / 2f, -y - tileSize.y / 2f);
				}
			}
		}

		/// <summary>
		/// x and y are world coordinates. The level's scale is set to one while the entity is
		/// added, then restored to zoom. The position becomes (world - level position) / zoom: with
		/// zoom 0.5 and the level at x = 2, world x = 3 gives 2.
		/// </summary>
		private void AddEntityAt(GameEntity entity, float x, float y)
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null)
			{
				return;
			}
			Vector3 position = LevelObject.getLevelObject().transform.position;
			LevelObject.getLevelObject().transform.localScale = Vector3.one;
			level.addEntity(currentLayer, entity);
			TransformDataComponent2 gr = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			gr.x = (x - position.x) / zoom;
			gr.y = (y - position.y) / zoom;
			AttachDragHandlers(entity);
			level.updateZOrder();

			LevelObject.getLevelObject().transform.localScale = new Vector3(zoom, zoom, 1f);
		}

		/// <summary>Makes an object of the HUD's palette type at the mouse, when a type is chosen.</summary>
		private void PlacePaletteEntity()
		{
			if (!Str.isNullOrEmpty(HudWindow.getPaletteType()))
			{
				PlaceEntityAtMouse(HudWindow.getPaletteType());
			}
		}

		/// <summary>
		/// Converts the mouse's screen point to world space with the main camera. It then places
		/// the entity on currentLayer, selects only it and saves a snapshot.
		/// </summary>
		public Entity PlaceEntityAtMouse(Str typeName)
		{
			GameEntity entity = CreateEntity(typeName);
			Vector3 mousePoint = WindowManager.getMousePoint();
			mousePoint = GameContext.getMainCamera().ScreenToWorldPoint(mousePoint);
			AddEntityAt(entity, mousePoint.x, mousePoint.y);
			SelectSingle(entity);
			SaveTempLevel(true);
			return entity;
		}

		/// <summary>
		/// Spot type names make spot entities. Any other name makes an animator entity whose decor
		/// flag comes from the DefaultDecor setting. A mesh animator gets its default sequence;
		/// otherwise the object is taken as a SplineAnimator. Both kinds get a collider and red
		/// gizmos.
		/// </summary>
		private GameEntity CreateEntity(Str typeName)
		{
			int spotTypeIndex = EELevelObject.getSpotTypeNames().IndexOf(typeName);
			GameEntity result;
			if (spotTypeIndex != -1)
			{
				result = EELevelObject.createEntityForSpot(spotTypeIndex);
			}
			else
			{
				result = EELevelObject.createEntityForAnimator(typeName, null, null);
				result.getComponent<InteractionComponent>(InteractionComponent.TypeId).setDecor(EditorSettings.getBool("DefaultDecor", true));
				BaseObject o = result.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
				MeshAnimator mesh = o as MeshAnimator;
				if (mesh != null)
				{
					mesh.setSequence(mesh.getDefaultSequence(), SequenceSwitchType.Normal);
					mesh.addCollider();
					mesh.setCalcVars(null);
					mesh.drawGizmos(Color.red);
					return result;
				}
				SplineAnimator splineAnimator = o as SplineAnimator;
				splineAnimator.addCollider();
				splineAnimator.setCalcVars(null);
				splineAnimator.drawGizmos(Color.red);
			}
			return result;
		}

		/// <summary>
		/// Puts every spot back to the frame for its type, clearing nearest-spot highlights. With
		/// no spot collection, it logs an error instead.
		/// </summary>
		private void ResetSpotFrames()
		{
			EELevelObject lvl = LevelObject.getLevelObject() as EELevelObject;
			if (lvl != null)
			{
				EntityCollection<Entity> spots = lvl.getSpots();
				if (spots != null)
				{
					for (int i = 0; i < spots.size(); i++)
					{
						SpotComponent spotComponent = spots.get(i).getComponent<SpotComponent>(SpotComponent.TypeId);
						spotComponent.Spot.setFrame(spotComponent.Spot.getType());
					}
					return;
				}
				UnityEngine.Debug.LogError("No spots to set type");
			}
		}

		/// <summary>
		/// Cancels any pending request before scheduling a new one, so many drag steps in a frame
		/// lead to a single nearest-spot update.
		/// </summary>
		private void ScheduleShowNearestSpot()
		{
			if (nearestSpotJob != null)
			{
				GameContext.jobScheduler.cancel(nearestSpotJob);
			}
			nearestSpotJob = GameContext.jobScheduler.schedule(0, new JobCallback(ShowNearestSpot), "ShowNearestSpotForSelectedEntityJob", false, 0);
		}

		/// <summary>
		/// Writes the level to "&lt;persistent&gt;/editor/tempLevel/&lt;n&gt;/level.txt" and
		/// records n in undoHistory. Every new snapshot clears redoHistory. The unsaved flag is set
		/// even when no EELevelObject exists and nothing is written.
		/// </summary>
		public void SaveTempLevel(bool unsaved = true)
		{
			hasUnsavedChanges = unsaved;
			redoHistory.Clear();
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level != null)
			{
				string path = GameContext.getPersistentDataPath() + "/editor/tempLevel/" + tempLevelCounter;
				Directory.CreateDirectory(path);
				TextFileWriter levelWriter = new TextFileWriter(path + "/level.txt");
				JsonSerializer jsonSerializer = new JsonSerializer();
				level.serialize(jsonSerializer);
				levelWriter.write(jsonSerializer.serialize());

				undoHistory.Add(tempLevelCounter);
				// The static counter only grows, so every snapshot gets its own folder.
				tempLevelCounter++;
			}
		}

		/// <summary>
		/// With history [0, 1, 2], the 2 moves to redo, leaving [0, 1], and snapshot 1 is loaded.
		/// The level number is taken before the load and set on the loaded level object, then
		/// SetEditorActive rebuilds the HUD and drag handlers.
		/// </summary>
		private void Undo()
		{
			if (undoHistory.Count > 1)
			{
				int item = undoHistory.Count - 1;

				redoHistory.Add(undoHistory[item]);
				undoHistory.RemoveAt(item);

				string path = GameContext.getPersistentDataPath() + "/editor/tempLevel/" + undoHistory[item - 1];
				path += "/level.txt";

				ClearSelection(false);

				GameContext.setEditorReloadFlag(false);
				GameContext.setEditorMode(true);

				GameContext.levelManager.loadLevelAsync(Str.create(path), 0, false, true);

				IListenerHolder listenerHolder = null;
				int lvlNum = LevelObject.getLevelObject().getLevelNum();
				listenerHolder = GameContext.eventBus.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent ev)
				{
					listenerHolder.unlisten();
					ev.levelObject.setLevelNum(lvlNum);
					SetEditorActive();
				});
			}
		}

		/// <summary>
		/// After the undo above, redo [2] returns 2 to the history, giving [0, 1, 2], and loads
		/// snapshot 2. No new snapshot is written, so the rest of redoHistory survives.
		/// </summary>
		private void Redo()
		{
			if (redoHistory.Count > 0)
			{
				// Redo takes the entry the last undo put at the back. Several undos followed by the
				// same number of redos therefore replay the snapshots in the order they were
				// undone, the last undone first, as a stack.
				int item = redoHistory[redoHistory.Count - 1];
				undoHistory.Add(item);
				redoHistory.RemoveAt(redoHistory.Count - 1);

				string path = GameContext.getPersistentDataPath() + "/editor/tempLevel/" + item;
				path += "/level.txt";

				ClearSelection(false);

				GameContext.setEditorReloadFlag(false);
				GameContext.setEditorMode(true);

				GameContext.levelManager.loadLevelAsync(Str.create(path), 0, false, true);

				IListenerHolder listenerHolder = null;
				int lvlNum = LevelObject.getLevelObject().getLevelNum();
				listenerHolder = GameContext.eventBus.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent ev)
				{
					listenerHolder.unlisten();
					ev.levelObject.setLevelNum(lvlNum);
					SetEditorActive();
				});
			}
		}

		/// <summary>
		/// The index is the layer number: Alpha0 picks layer 0. Keys at or past the layer count are
		/// ignored.
		/// </summary>
		private static readonly UnityEngine.KeyCode[] LayerKeys = new UnityEngine.KeyCode[]
		{
			UnityEngine.KeyCode.Alpha0,
			UnityEngine.KeyCode.Alpha1,
			UnityEngine.KeyCode.Alpha2,
			UnityEngine.KeyCode.Alpha3,
			UnityEngine.KeyCode.Alpha4,
			UnityEngine.KeyCode.Alpha5,
			UnityEngine.KeyCode.Alpha6,
			UnityEngine.KeyCode.Alpha7,
			UnityEngine.KeyCode.Alpha8,
			UnityEngine.KeyCode.Alpha9
		};

		/// <summary>
		/// Static, so snapshot numbers keep rising across editor instances.
		/// </summary>
		private static int tempLevelCounter = 0;

		/// <summary>
		/// Gives the entity six callbacks, by what they do: click selection, drag start, per-step
		/// move, drop, hover in and hover out. Every entity placed, cloned or loaded in editor mode
		/// needs them.
		/// </summary>
		private void AttachDragHandlers(GameEntity entity)
		{
			EntityDragService.setDragHandlers(entity, new ActionCallback(delegate
			{
				this.HudWindow.hideHoverInfo();
				if (this.HudWindow != null)
				{
					// Shift-click toggles the entity in or out of the selection without touching
					// the others.
					if (GameContext.windowManager.isAnyShiftPressed())
					{
						if (this.selectedEntities.IndexOf(entity) == -1)
						{
							this.AddToSelection(entity, false, true);
							return;
						}
						this.Deselect(entity, true);
						return;
					}
					// A plain click selects only entities on a visible, unfrozen layer. With
					// AutoSelectLayer on, which is the default, the entity's layer also becomes
					// current.
					if (this.IsSelectable(entity))
					{
						this.ClearSelection(false);
						this.AddToSelection(entity, false, true);
						if (EditorSettings.getBool("AutoSelectLayer", true))
						{
							this.SetCurrentLayer(entity.getComponent<LayerState>(LayerState.TypeId).layerNumber, true);
						}
					}
				}
			}), new ActionCallback(delegate
			{
				this.HudWindow.hideHoverInfo();
				// Dragging an unselected entity selects it first, added with Shift or alone
				// without, so the drag always moves the selection.
				if (this.selectedEntities.IndexOf(entity) == -1)
				{
					if (GameContext.windowManager.isAnyShiftPressed())
					{
						this.AddToSelection(entity, false, true);
					}
					else
					{
						this.SelectSingle(entity);
					}
				}
				this.isDragging = true;
				// Only the left Alt key clones. CloneSelection swaps the selection for clones at
				// zero offset, so the drag moves the clones and leaves the originals in place.
				if (GameContext.windowManager.isKeyPressed(KeyCode.LeftAlt) && !this.isCloneDragging)
				{
					this.CloneSelection(default(Vector2), true, true);
					this.lastDragPoint = Vector3.zero;
					this.isCloneDragging = true;
				}
				EELevelObject eELevelObject = LevelObject.getLevelObject() as EELevelObject;
				if (eELevelObject != null)
				{
					// Every unselected entity loses dragging until the drop, so the drag cannot
					// grab other entities.
					for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
					{
						List<GameEntity> entities = eELevelObject.getEntities(i);
						for (int j = 0; j < entities.Count; j++)
						{
							GameEntity renderable = entities[j];
							if (!this.selectedEntities.Contains(renderable))
							{
								EntityDragService.setDragEnabled(renderable, false);
							}
						}
					}
				}
			}), new DragDropHelper.DragDelegate(delegate(Vector3 point)
			{
				this.HudWindow.hideHoverInfo();
				if (this.isCloneDragging)
				{
					// When clone-dragging, the incoming point is already a per-frame step, as for
					// any drag; lastDragPoint keeps the last step and starts at zero when the
					// clone is made.
					this.lastDragPoint = point;
				}
				// The step is divided by zoom: at zoom 0.5, a step of 0.2 moves the entity 0.4 in
				// level units.
				for (int i = 0; i < this.selectedEntities.Count; i++)
				{
					GameEntity renderable = this.selectedEntities[i];
					TransformDataComponent2 graphics = renderable.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
					graphics.x += point.x / this.zoom;
					graphics.y += point.y / this.zoom;
					this.HudWindow.updateTransformProperty();
				}
				this.ScheduleShowNearestSpot();
			}), new ActionCallback(delegate()
			{
				// The drop re-enables dragging only on visible, unfrozen layers. It then rebuilds
				// the graph directly and saves one snapshot for the whole drag.
				this.isDragging = false;
				this.HudWindow.hideHoverInfo();
				EELevelObject eELevelObject = LevelObject.getLevelObject() as EELevelObject;
				if (eELevelObject != null)
				{
					for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
					{
						if (this.IsLayerVisible(i) && !this.IsLayerFrozen(i))
						{
							List<GameEntity> entities = eELevelObject.getEntities(i);
							for (int j = 0; j < entities.Count; j++)
							{
								EntityDragService.setDragEnabled(entities[j], true);
							}
						}
					}
					eELevelObject.buildGraph();
				}
				this.isCloneDragging = false;
				this.SaveTempLevel(true);
			}), new ActionCallback(delegate()
			{
				this.HudWindow.showHoverInfo(entity);
			}), new ActionCallback(delegate()
			{
				this.HudWindow.hideHoverInfo();
			}));
		}

		/// <summary>
		/// The clone's position is the source's plus the offset, and it gets fresh drag handlers.
		/// It is not added to the level; each caller does that.
		/// </summary>
		private GameEntity CloneEntity(GameEntity source, Vector2 offset = default(Vector2))
		{
			GameEntity result = EntityUtils.cloneEntity(source);
			EntityDragService.setDragEnabled(result, true);
			TransformDataComponent2 graphics = source.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			TransformDataComponent2 cloneGraphics = result.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			cloneGraphics.x = graphics.x + offset.x;
			cloneGraphics.y = graphics.y + offset.y;
			AttachDragHandlers(result);
			return result;
		}

		/// <summary>
		/// The selection is copied first because ClearSelection empties it. Each clone goes into
		/// its source's layer. Clones on layers that are not selectable are added to the level but
		/// not selected.
		/// </summary>
		private void CloneSelection(Vector2 offset = default(Vector2), bool refresh = true, bool saveHistory = true)
		{
			List<GameEntity> list = new List<GameEntity>(selectedEntities);
			ClearSelection(false);
			EELevelObject eELevelObject = LevelObject.getLevelObject() as EELevelObject;
			if (eELevelObject != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					LayerState s = list[i].getComponent<LayerState>(LayerState.TypeId);
					// The clone is placed at the offset from its source, so Alt+arrows clone beside it.
					GameEntity entity = CloneEntity(list[i], offset);
					eELevelObject.addEntity(s.layerNumber, entity);
					AddToSelection(entity, false, false);
				}
				eELevelObject.updateZOrder();
				if (refresh)
				{
					RefreshSelection();
				}
				if (saveHistory)
				{
					SaveTempLevel(true);
				}
			}
		}

		/// <summary>
		/// Undoes all three selection marks: the drag service flag, the hotzone alpha and list
		/// membership.
		/// </summary>
		private void Deselect(GameEntity entity, bool refresh = true)
		{
			EntityDragService.setSelected(entity, false, this);
			SetHotzoneVisible(entity, false);
			selectedEntities.Remove(entity);
			if (refresh)
			{
				UpdateAfterDeselection();
			}
		}

		/// <summary>
		/// Deselects from the end because Deselect removes from the list being walked. The HUD
		/// refreshes once, at the end.
		/// </summary>
		private void ClearSelection(bool refresh = true)
		{
			for (int i = selectedEntities.Count - 1; i >= 0; i--)
			{
				GameEntity entity = selectedEntities[i];
				Deselect(entity, false);
			}
			if (refresh)
			{
				UpdateAfterDeselection();
			}
		}

		/// <summary>
		/// Drops only the selected entities on the given layer, walking backwards for the same
		/// reason as ClearSelection.
		/// </summary>
		public void RemoveLayerSelection(int layer, bool refresh = true)
		{
			for (int i = selectedEntities.Count - 1; i >= 0; i--)
			{
				GameEntity current = selectedEntities[i];
				if (current.getComponent<LayerState>(LayerState.TypeId).layerNumber == layer)
				{
					Deselect(current, false);
				}
			}
			if (refresh)
			{
				UpdateAfterDeselection();
			}
		}

		/// <summary>
		/// One selection shows its nearest spot. Several only refresh the status. None resets spot
		/// frames, and shows the empty panel when a HUD exists.
		/// </summary>
		private void UpdateAfterDeselection()
		{
			if (selectedEntities.Count == 1)
			{
				ScheduleShowNearestSpot();
				HudWindow.updateStatus();
				return;
			}
			if (selectedEntities.Count > 1)
			{
				HudWindow.updateStatus();
				return;
			}
			ResetSpotFrames();
			if (HudWindow != null)
			{
				HudWindow.showNothingSelected();
			}
		}

		public void SelectSingle(GameEntity entity)
		{
			ClearSelection(false);
			AddToSelection(entity, false, true);
		}

		/// <summary>
		/// force skips the frozen or hidden check. Membership is not checked; callers that may pass
		/// a selected entity test the list first. refresh runs even when the entity was not added.
		/// </summary>
		private void AddToSelection(GameEntity entity, bool force = false, bool refresh = true)
		{
			if (force || IsSelectable(entity))
			{
				selectedEntities.Add(entity);
				EntityDragService.setSelected(entity, true, this);
				SetHotzoneVisible(entity, true);
				// An object selected takes the panel back to the layers, and lets the selected dot go.
				if (HudWindow != null && HudWindow.getMode() == EditorMode.a)
				{
					ClearSelectedDot();
					HudWindow.setMode(EditorMode.B);
				}
			}
			if (refresh)
			{
				RefreshSelection();
			}
		}

		/// <summary>
		/// Hiding always applies. Showing applies only while ShowHotzoneCheckbox is set. Hotzone
		/// parts get alpha 0.5 when shown and 0 when hidden.
		/// </summary>
		private static void SetHotzoneVisible(GameEntity entity, bool visible)
		{
			if (!visible || EditorSettings.getBool("ShowHotzoneCheckbox", false))
			{
				MeshAnimatorComponent s = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
				if (s != null && s.getMeshAnimator() != null)
				{
					List<SequencePart> parts = s.getMeshAnimator().getParts();
					for (int i = 0; i < parts.Count; i++)
					{
						if (parts[i].mySequencePart.PartType == PartTypeEnum.hotzone)
						{
							if (visible)
							{
								parts[i].mySequencePart.rendererHolder.setAlpha(0.5f);
							}
							else
							{
								parts[i].mySequencePart.rendererHolder.setAlpha(0f);
							}
							parts[i].mySequencePart.rendererHolder.updateShader();
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds without refreshing per entity, then refreshes once.
		/// </summary>
		private void SelectMany(IEnumerable<GameEntity> entities, bool force = false, bool refresh = true)
		{
			foreach (GameEntity current in entities)
			{
				AddToSelection(current, force, false);
			}
			if (refresh)
			{
				RefreshSelection();
			}
		}

		/// <summary>
		/// Like UpdateAfterDeselection, but for an empty selection it calls the HUD before
		/// resetting spot frames, and does not check for a null HUD.
		/// </summary>
		private void RefreshSelection()
		{
			if (selectedEntities.Count == 1)
			{
				ScheduleShowNearestSpot();
				HudWindow.updateStatus();
				return;
			}
			if (selectedEntities.Count > 1)
			{
				HudWindow.updateStatus();
				return;
			}
			HudWindow.showNothingSelected();
			ResetSpotFrames();
		}

		/// <summary>
		/// Reads the entity's LayerState, so every entity reaching this must have one.
		/// </summary>
		private bool IsSelectable(Entity entity)
		{
			LayerState layerState = entity.getComponent<LayerState>(LayerState.TypeId);
			return !IsLayerFrozen(layerState.layerNumber) && IsLayerVisible(layerState.layerNumber);
		}

		/// <summary>
		/// This method is used both to enter and to leave editing. GameContext.isEditorMode() decides which:
		/// entering builds the HUD and attaches drag handlers to every entity, while leaving tears
		/// down the session and destroys this editor.
		/// </summary>
		public void SetEditorActive()
		{
			// The list is emptied without calling Deselect, since the reload has replaced the old
			// entities.
			selectedEntities.Clear();
			ClearSelectedDot();
			canSave = true;
			GameContext.getGame().showUI(!GameContext.isEditorMode());
			if (GameContext.isEditorMode())
			{
				// While editing, manuscript execution is off. Every entity gets drag handlers, and
				// the graph is rebuilt in a job.
				ManuscriptEngine.allowExecution(false);
				HudWindow = GameContext.windowManager.createWindow<EditorWindow>(WindowType.HUD);
				HudWindow.explicitOnCreated();
				selectionBand = HudWindow.AddComponent<RubberBand>();
				HudWindow.AddComponent<WorkScreen4x3>();
				EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
				if (level != null)
				{
					for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
					{
						List<GameEntity> entities = level.getEntities(i);
						for (int j = 0; j < entities.Count; j++)
						{
							GameEntity entity = entities[j];
							AttachDragHandlers(entity);
						}
					}
					GameContext.jobScheduler.schedule(0, new JobCallback(delegate
					{
						level.buildGraph();
					}), "buildGraph", false, 0);
				}
				GameContext.cursorManager.resetCursor();
				AppBootstrap.C(false);
				return;
			}
			// The leaving path releases the session, hides the guide, destroys the HUD, restores
			// the cursor and manuscript execution, then destroys this editor.
			EditorSession.releaseEditor();
			// The guide is the editor's: it goes with it.
			SetGuideVisible(false);
			HudWindow.destroy();
			GameContext.cursorManager.setCursor(0);
			ManuscriptEngine.allowExecution(true);
			destroy();
		}

		private bool hasUnsavedChanges;

		private bool historyBusy;

		/// <summary>
		/// Clears the selection and keeps editor mode on during the replay. The one-shot listener
		/// re-enters editing once the replayed level has loaded.
		/// </summary>
		public void ReplayLevel()
		{
			IListenerHolder replayHandler = null;
			ClearSelection(false);
			GameContext.setEditorReloadFlag(false);
			GameContext.setEditorMode(true);
			GameContext.getGame().replayLevel();

			replayHandler = GameContext.eventBus.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent t)
			{
				replayHandler.unlisten();
				SetEditorActive();
			});
		}

		/// <summary>
		/// Does nothing while no level is loaded. The temp level loads with different flags from
		/// Undo and Redo, and the editor re-enters on load.
		/// </summary>
		public void LoadTempLevel()
		{
			ClearSelection(false);
			GameContext.setEditorReloadFlag(false);
			if (LevelObject.getLevelObject() != null)
			{
				GameContext.setEditorMode(true);
				GameContext.levelManager.loadLevelAsync(Str.create("Data/Levels/tempLevel"), 0, true, false);
				IListenerHolder loadedListener = null;
				loadedListener = GameContext.eventBus.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent t)
				{
					loadedListener.unlisten();
					SetEditorActive();
				});
			}
		}

		/// <summary>
		/// The file name pads the level number to three digits: level 7 is written to
		/// "level007.txt". Exceptions are registered and shown in an info window. The callback runs
		/// only after a successful save.
		/// </summary>
		public void SaveLevel(ActionCallback callback = null)
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null || !canSave)
			{
				return;
			}
			try
			{
				level.save("Assets/Resources/Common/Data/Levels/level" + StringUtils.intToStrWithLeadingZeros(level.getLevelNum(), 3) + ".txt");
				// The unsaved flag is cleared only once the level is saved.
				hasUnsavedChanges = false;
				if (callback != null)
				{
					callback();
				}
			}
			catch (Exception exception)
			{
				GameContext.exceptionManager.registerException(exception, "");
				InfoWindow infoWindow = GameContext.windowManager.openWindowWithFog<InfoWindow>(FeatureFlags.getEditorInfoWindowPath(), WindowType.System, null);
				infoWindow.setHeadText("Ошибка при сохранении уровня!");
				infoWindow.setInfoText(exception.Message);
			}
		}

		/// <summary>
		/// Writes to the fixed path that the load and delete shortcuts use. Snapshot history and
		/// the unsaved flag are left unchanged.
		/// </summary>
		public void SaveTempLevelFile()
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null)
			{
				return;
			}
			level.save("Assets/Resources/Common/Data/Levels/tempLevel.txt");
		}

		/// <summary>
		/// Returns without deleting when no level object is loaded.
		/// </summary>
		public void DeleteTempLevelFile()
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null)
			{
				return;
			}
			string path = "Assets/Resources/Common/Data/Levels/tempLevel.txt";
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public void ClearSelectedDot()
		{
			selectedDot = null;
		}

		/// <summary>
		/// Editor mode is turned off before SetEditorActive, so that call takes the leaving path.
		/// </summary>
		public void ResetEditorState()
		{
			ClearSelection(false);
			GameContext.setEditorMode(false);
			SetEditorActive();
		}

		/// <summary>
		/// Removes and destroys only the first spot whose name equals the dot id.
		/// </summary>
		public void RemoveSpotForDot(Dot dot)
		{
			string id = dot.myId.ToString();
			for (int i = 0; i < dotSpots.size(); i++)
			{
				if (dotSpots.get(i).name == id)
				{
					dotSpots.removeAt(i).destroy();
					return;
				}
			}
		}

		public Spot FindSpotForDot(Dot dot)
		{
			string id = dot.myId.ToString();
			for (int i = 0; i < dotSpots.size(); i++)
			{
				if (dotSpots.get(i).name == id)
				{
					return dotSpots.get(i);
				}
			}
			return null;
		}

		/// <summary>
		/// A DotColor_&lt;data&gt; setting, when not empty, overrides the frame with a custom
		/// colour.
		/// </summary>
		public void updateSpotForDotColor(Dot dot)
		{
			Spot spot = FindSpotForDot(dot);
			if (spot != null)
			{
				string Color = EditorSettings.getString("DotColor_" + dot.myData.String, "");
				if (string.IsNullOrEmpty(Color))
				{
					spot.setFrame(GetDotFrame(dot));
				}
				else
				{
					spot.setCustomColor(Color);
				}
			}
		}

		/// <summary>
		/// A local dot wins over a locked one, so a dot that is both gets frame 4. Locked dots get
		/// 0, and all others 3.
		/// </summary>
		public int GetDotFrame(Dot dot)
		{
			if (BlockerComponent.isLocalDot(dot))
			{
				return 4;
			}
			if (BlockerComponent.isLockMovingInEditor(dot))
			{
				return 0;
			}
			return 3;
		}

		/// <summary>
		/// Copies the dot's stored position into the spot's local position, when a spot exists.
		/// </summary>
		public void UpdateSpotPosition(Entity entity, Dot dot)
		{
			Spot spot = FindSpotForDot(dot);
			if (spot != null)
			{
				float x = dot.myPosition.x;
				float y = dot.myPosition.y;
				UnityEngine.Vector3 localPosition = new Vector3(x, y, dot.myPosition.z);
				spot.transform.localPosition = localPosition;
			}
		}

		/// <summary>
		/// Dots hidden in the editor get no spot. At most one preview is made per spot: a selector
		/// for selector data, linked objects for spawn-item or owner data, or child objects when
		/// the data text contains "dot".
		/// </summary>
		public void CreateSpotForDot(Entity entity, Dot dot, IDotSpotListener listener)
		{
			if (!dot.myIsVisibleInEditor)
			{
				return;
			}
			Spot baseObject = BaseObject.createObject<Spot>(null, true);
			SetupSpot(entity, dot, listener, baseObject);
			dotSpots.add(baseObject);
			Str myData = dot.myData;
			if (myData == SystemStrings.str_smallSelector || myData == SystemStrings.str_bigSelector)
			{
				CreateSelectorVisual(entity, dot, baseObject);
				return;
			}
			if (dot.myData == SystemStrings.str_spawn_item)
			{
				SpawnLinkedObjects(entity, baseObject, SystemStrings.str_itemProduction, dot);
				return;
			}
			if (dot.myData == SystemStrings.str_owner)
			{
				SpawnLinkedObjects(entity, baseObject, SystemStrings.str_ownerspawn, dot);
				return;
			}
			// This is a substring match on the data text, not an equality test.
			if (dot.myData.ToString().Contains("dot"))
			{
				SpawnChildObjects(entity, baseObject, SystemStrings.str_onTriggerEvent, dot);
			}
		}

		/// <summary>
		/// The selector sits 0.001 above the entity's world z. Its scale is the absolute width and
		/// height times the entity's scale: width 2 with scaleX -1.5 gives 3, so flipped entities
		/// still get a positive size. Small selectors are scaled again by the FeatureFlags factors.
		/// </summary>
		private static void CreateSelectorVisual(Entity entity, Dot dot, Spot spot)
		{
			MeshAnimator selectorAnimator = (MeshAnimator) AnimatorRegistry.createFromResource((dot.myData == SystemStrings.str_smallSelector) ? SystemStrings.str_selectorSmallMAName : SystemStrings.str_selectorMAName, false, false);
			selectorAnimator.setSequence(selectorAnimator.getDefaultSequence(), SequenceSwitchType.Normal);
			spot.addChild(selectorAnimator, default(Vector3), false);
			TransformDataComponent2 placement = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			TransformUtils.setPositionZ(selectorAnimator.transform, placement.getBaseObject().transform.position.z + 0.001f);
			selectorAnimator.removeCollider();
			EntityRegistry sizeComponent = entity.getComponent<EntityRegistry>(EntityRegistry.TypeId);
			bool isSmall = dot.myData == SystemStrings.str_smallSelector;
			float scaledWidth = Mathf.Abs(sizeComponent.getWidth() * placement.getScaleX());
			float scaledHeight = Mathf.Abs(sizeComponent.getHeight() * placement.getScaleY());
			if (isSmall)
			{
				selectorAnimator.transform.localScale = new Vector3(scaledWidth * FeatureFlags.getSmallSelectorScaleX(), scaledHeight * FeatureFlags.getSmallSelectorScaleY(), 1f);
			}
			else
			{
				selectorAnimator.transform.localScale = new Vector3(scaledWidth, scaledHeight, 1f);
			}
			// Assigning onSizeChanged replaces any callback set before, so the last selector made
			// for the entity is the one kept up to date.
			sizeComponent.onSizeChanged = new ActionCallback(delegate()
			{
				scaledWidth = Mathf.Abs(sizeComponent.getWidth() * placement.getScaleX());
				scaledHeight = Mathf.Abs(sizeComponent.getHeight() * placement.getScaleY());
				if (selectorAnimator != null)
				{
					if (isSmall)
					{
						selectorAnimator.transform.localScale = new Vector3(scaledWidth * FeatureFlags.getSmallSelectorScaleX(), scaledHeight * FeatureFlags.getSmallSelectorScaleY(), 1f);
						return;
					}
					selectorAnimator.transform.localScale = new Vector3(scaledWidth, scaledHeight, 1f);
				}
			});
		}

		/// <summary>
		/// The spot gets 0.85 alpha and is named with the dot id. It is placed at the dot's local
		/// position, then its world z is set to 0. While it is dragged, the owner entity cannot be
		/// dragged; the drop handler from CreateDotMoveHandler turns that back on.
		/// </summary>
		private void SetupSpot(Entity entity, Dot dot, IDotSpotListener listener, Spot spot)
		{
			Dot cur = dot;
			float x = cur.myPosition.x;
			float y = cur.myPosition.y;
			Color color = spot.rendererHolder.getColor();
			color.a = 0.85f;
			spot.rendererHolder.setColor(color);
			spot.setup(0.1f, true);
			spot.rendererHolder.updateShader();
			string customColor = EditorSettings.getString("DotColor_" + cur.myData.String, "");
			if (string.IsNullOrEmpty(customColor))
			{
				spot.setFrame(GetDotFrame(cur));
			}
			else
			{
				spot.setCustomColor(customColor);
			}
			spot.name = cur.myId.ToString();
			EntityDragService.addSpot(entity, spot);
			spot.transform.localPosition = new Vector3(x, y, cur.myPosition.z);
			TransformUtils.setPositionZ(spot.transform, 0f);
			spot.addCollider();
			spot.enableDD(true);
			spot.setDDListeners(null, new DragDropHelper.DragDelegate(delegate(Vector3 point)
			{
				// A locked dot's spot does not move, but the listener is still told its position.
				if (!IsDotMoveLocked(cur))
				{
					spot.transform.position = spot.transform.position + point;
				}
				EntityDragService.setDragEnabled(entity, false);
				if (listener != null)
				{
					listener.onDotSpotMoved(spot.transform.position);
				}
			}), CreateDotMoveHandler(entity, cur, spot));
			spot.myClickDelegate = new ActionCallback(delegate()
			{
				this.NotifyDotSelected(cur);
			});
		}

		public BoolFlagSet<Spot> GetDotSpots()
		{
			return dotSpots;
		}

		/// <summary>
		/// Looks up the descriptor "animatorName#sequence", with "$descriptor" appended when the
		/// entity has one. Only the first createObject action of the feature is used, and only when
		/// its dot matches this dot's data.
		/// </summary>
		public void SpawnLinkedObjects(Entity entity, Spot spot, Str featureName, Dot dot)
		{
			MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			string arg = animatorComponent.getMeshAnimator().getName().String + "#" + animatorComponent.getMeshAnimator().getCurrentSequenceName(false);
			if (!Str.isNullOrEmpty(interaction.getDescriptorName()))
			{
				arg = arg + "$" + interaction.getDescriptorName();
			}
			GameObjectDescriptor gameObjectDescriptor = GameContext.entityManager.getGameObjectDescriptor(Str.create(arg));
			if (gameObjectDescriptor != null)
			{
				FeatureBase feature = gameObjectDescriptor.getFeature(featureName);
				if (feature != null)
				{
					CreateObjectAction action = feature.getActionByType(SystemStrings.str_createObject) as CreateObjectAction;
					if (action != null && action.getDot() == dot.myData)
					{
						Entity createdEntity = action.createNewEntity(false);
						TransformDataComponent2 transformData = createdEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
						CameraComponent cameraComponent = createdEntity.getComponent<CameraComponent>(CameraComponent.TypeId);

						if (action.getCopyFlip())
						{
							TransformDataComponent2 renderable = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
							if (renderable.getScaleX() < 0f)
							{
								transformData.setWidthScale(-transformData.getScaleX());
							}
							if (renderable.getScaleY() < 0f)
							{
								transformData.setHeightScale(-transformData.getScaleY());
							}
						}

						MeshAnimator mesh = (MeshAnimator) transformData.getBaseObject();
						spot.addChild(mesh, default(Vector3), false);

						if (cameraComponent != null)
						{
							// Degrees are turned into radians: 90 becomes about 1.5708.
							cameraComponent.setCameraDirection(dot.myAngle * 0.017453292f);
						}
						else
						{
							mesh.setCameraIndex(CameraComponent.getCameraIndexForDirection(dot.myAngle * 0.017453292f, mesh.getCamerasCount()));
						}

						// Negating (0, 0, -0.01) places the preview at local z 0.01 under the
						// spot.
						transformData.setPosition(-TransformUtils.addZ(Vector3.zero, -0.01f));
						mesh.removeCollider();
						// The preview entity is destroyed with the spot, so RemoveSpotForDot
						// removes it too.
						spot.addDestroyHandler(new HookHandler(delegate
						{
							GameContext.engine.destroyEntity(createdEntity);
						}), null);
					}
				}
			}
		}

		/// <summary>
		/// Like SpawnLinkedObjects, but every matching createObject action makes its own preview.
		/// </summary>
		public void SpawnChildObjects(Entity entity, Spot spot, Str featureName, Dot dot)
		{
			MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			TransformDataComponent2 render = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			string arg = animatorComponent.getMeshAnimator().getName().String + "#" + animatorComponent.getMeshAnimator().getCurrentSequenceName(false);
			if (!Str.isNullOrEmpty(interaction.getDescriptorName()))
			{
				arg = arg + "$" + interaction.getDescriptorName();
			}
			GameObjectDescriptor gameObjectDescriptor = GameContext.entityManager.getGameObjectDescriptor(Str.create(arg));
			if (gameObjectDescriptor != null)
			{
				FeatureBase feature = gameObjectDescriptor.getFeature(featureName);
				if (feature != null)
				{
					List<ActionBase> actionsByType = feature.getActionsByType(SystemStrings.str_createObject);
					for (int i = 0; i < actionsByType.Count; i++)
					{
						CreateObjectAction action = (CreateObjectAction) actionsByType[i];
						if (action.getDot() == dot.myData)
						{
							Entity createdEntity = action.createNewEntity(false);
							TransformDataComponent2 transformData = createdEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);

							if (action.getCopyFlip())
							{
								if (render.getScaleX() < 0f)
								{
									transformData.setWidthScale(-transformData.getScaleX());
								}
								if (render.getScaleY() < 0f)
								{
									transformData.setHeightScale(-transformData.getScaleY());
								}
							}

							MeshAnimator mesh = (MeshAnimator) transformData.getBaseObject();
							spot.addChild(mesh, default(Vector3), false);
							mesh.setCameraIndex(CameraComponent.getCameraIndexForDirection(dot.myAngle * 0.017453292f, mesh.getCamerasCount()));

							// The preview depth is the sum of the grid layer z, the entity's z,
							// the action's offset and the dot's z.
							float z = LevelObject.getLevelObject().getGridLayer().transform.position.z + render.z + action.getZOffset() + dot.myPosition.z;
							transformData.setPosition(0f, 0f, z);
							mesh.removeCollider();
							spot.addDestroyHandler(new HookHandler(delegate
							{
								GameContext.engine.destroyEntity(createdEntity);
							}), null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Ignored while an entity is being dragged. Only the matching spot stays active and all
		/// others are hidden. The fired event reaches OnDotSelected, which stores the dot and
		/// switches the HUD to mode a.
		/// </summary>
		public void NotifyDotSelected(Dot dot)
		{
			if (isDragging)
			{
				return;
			}
			string id = dot.myId.ToString();
			for (int i = 0; i < dotSpots.size(); i++)
			{
				if (dotSpots.get(i).name == id)
				{
					dotSpots.get(i).setActive(true);
				}
				else
				{
					dotSpots.get(i).setActive(false);
				}
			}
			GameContext.eventBus.fireEvent<DotSelectedEvent>(new DotSelectedEvent(dot));
		}

		private bool isDragging = false;

		public static void SetDotMoveLock(Dot dot, bool isLocked)
		{
			dot.myIsLockMovingInEditor = isLocked;
		}

		public static bool IsDotMoveLocked(Dot dot)
		{
			return dot.myIsLockMovingInEditor;
		}

		/// <summary>
		/// On drop, dragging of the owner entity is turned back on. An unlocked dot takes the
		/// spot's local x and y, keeps its z, fires DotMovedEvent and refreshes its frame.
		/// </summary>
		public ActionCallback CreateDotMoveHandler(Entity entity, Dot dot, Spot spot)
		{
			return new ActionCallback(delegate()
			{
				EntityDragService.setDragEnabled(entity, true);
				if (!IsDotMoveLocked(dot))
				{
					float x = spot.transform.localPosition.x;
					float y = spot.transform.localPosition.y;
					dot.myPosition = new Vector3(x, y, dot.myPosition.z);
					GameContext.eventBus.fireEvent<DotMovedEvent>(new DotMovedEvent(dot));
					spot.setFrame(GetDotFrame(dot));
				}
			});
		}

		/// <summary>
		/// Highlights the level spot nearest to the position with frame 3. When no spot is found,
		/// nothing changes.
		/// </summary>
		public void SelectSpotNearPosition(Vector3 position)
		{
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level != null)
			{
				int spotIndex = level.findNearestSpotIndex(position);
				if (spotIndex != -1)
				{
					level.getSpots().get(spotIndex).getComponent<SpotComponent>(SpotComponent.TypeId).Spot.setFrame(3);
					return;
				}
			}
		}

		/// <summary>
		/// Wraps past the last level to level 1. With 30 main, 5 bonus and 2 extra levels, level 37
		/// goes to 1.
		/// </summary>
		public static void OpenNextLevel()
		{
			LevelObject level = LevelObject.getLevelObject();
			if (level == null)
			{
				return;
			}
			int levelNum = level.getLevelNum() + 1;
			if (levelNum > FeatureFlags.getLevelsCount() + FeatureFlags.getBonusLevelsCount() + FeatureFlags.getExtraLevelsCount())
			{
				levelNum = 1;
			}
			EditorSession.loadLevel(levelNum);
		}

		/// <summary>
		/// Wraps from level 1 to the last level, 37 in the example above.
		/// </summary>
		public static void OpenPreviousLevel()
		{
			LevelObject level = LevelObject.getLevelObject();
			if (level == null)
			{
				return;
			}
			int levelNum = level.getLevelNum() - 1;
			if (levelNum < 1)
			{
				levelNum = FeatureFlags.getLevelsCount() + FeatureFlags.getBonusLevelsCount() + FeatureFlags.getExtraLevelsCount();
			}
			EditorSession.loadLevel(levelNum);
		}

		/// <summary>
		/// Alt and Ctrl clicks are ignored. A click that hits nothing, or any non-left click,
		/// clears the selection.
		/// </summary>
		private void OnMouseClick(MouseClickEvent ev)
		{
			if (!GameContext.isEditorMode() || isLevelLoading)
			{
				return;
			}
			if (GameContext.windowManager.isAnyAltPressed() || GameContext.windowManager.isAnyControlPressed())
			{
				return;
			}
			if (GameContext.windowManager.isRaycastHitsEmpty() || !ev.isLeftButtonClick)
			{
				ClearSelection(true);
			}
		}

		/// <summary>
		/// A zero-size band or Ctrl held is ignored. The entity's position is converted to viewport
		/// space before the test, so only its origin has to lie inside the band. With Shift,
		/// entities inside are toggled; without it, the selection is replaced.
		/// </summary>
		private void OnRubberBandSelection(RubberBandSelectionEvent ev)
		{
			if (!GameContext.isEditorMode() || isLevelLoading)
			{
				return;
			}
			if ((ev.bounds.size.x == 0f && ev.bounds.size.y == 0f) || GameContext.windowManager.isAnyControlPressed())
			{
				return;
			}
			bool additive = GameContext.windowManager.isAnyShiftPressed();
			if (!additive)
			{
				ClearSelection(true);
			}
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (level == null)
			{
				return;
			}
			int previousCount = selectedEntities.Count;
			for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
			{
				List<GameEntity> entities = level.getEntities(i);
				for (int j = 0; j < entities.Count; j++)
				{
					GameEntity entity = entities[j];
					TransformDataComponent2 transformData = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
					if (ev.bounds.Contains(GameContext.getMainCamera().WorldToViewportPoint(transformData.getBaseObject().transform.position)))
					{
						if (additive)
						{
							if (selectedEntities.Contains(entity))
							{
								Deselect(entity, false);
							}
							else
							{
								AddToSelection(entity, false, false);
							}
						}
						else if (!selectedEntities.Contains(entity))
						{
							AddToSelection(entity, false, false);
						}
					}
				}
			}
			// The HUD refreshes only when the count changes. A Shift band that adds and removes
			// the same number of entities refreshes nothing.
			if (previousCount > selectedEntities.Count)
			{
				UpdateAfterDeselection();
				return;
			}
			if (previousCount < selectedEntities.Count)
			{
				RefreshSelection();
			}
		}

		/// <summary>
		/// Keeps the dot for Delete handling and switches the HUD to its dot mode.
		/// </summary>
		private void OnDotSelected(DotSelectedEvent ev)
		{
			if (!GameContext.isEditorMode() || isLevelLoading)
			{
				return;
			}
			selectedDot = ev.dot;
			HudWindow.setMode(EditorMode.a);
			HudWindow.updateStatus();
		}

		/// <summary>
		/// Runs only for a single selection that is not a spot entity. It uses the entity's
		/// blocker-data dot when one exists, otherwise the dot getDot returns for null data.
		/// </summary>
		private void ShowNearestSpot()
		{
			if (selectedEntities.Count == 1)
			{
				if (selectedEntities[0].getComponent<SpotComponent>(SpotComponent.TypeId) != null)
				{
					return;
				}
				if (BlockerComponent.findDotByIdAndData(selectedEntities[0], SystemStrings.str_blocker) != null)
				{
					SelectSpotNearPosition(BlockerComponent.getDot(selectedEntities[0], SystemStrings.str_blocker));
					return;
				}
				SelectSpotNearPosition(BlockerComponent.getDot(selectedEntities[0], (Str) null));
			}
		}
	}
}
