/*
 * Runs the level editor through EngineHost's keys, clicks and drags and checks the level's
 * entities, the selection and the HUD after each. The constructor sets cheats to true in the
 * shipped settings and holds the Frames.flags result until Dispose; xUnit builds a new instance
 * for each test, so every test gets those settings. Most tests begin with enter, which boots,
 * plays a level, presses F2 through reload and lets the start window go. Keys that load the level
 * anew, such as undo, redo, the temp level and level paging, also go through reload, so the test
 * waits for the new level and HUD before checking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.game.based;
using ni.game.based.ui;
using ni.game.spots;
using ni.serialization;
using ni.ui;
using ni.utils.json;
using ni.utils.str;
using rescueteam;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	/// <summary>
	/// The level editor, entered in a level by its shortcut (F2, in a game with cheats) and used with
	/// the keys and the mouse.
	/// </summary>
	public class EditorTests : IDisposable
	{
		/// <summary>
		/// The settings handle from Frames.flags, released in Dispose.
		/// </summary>
		private readonly IDisposable myFlags;

		/// <summary>The shipped settings with cheats on: the editor's shortcut works.</summary>
		public EditorTests()
		{
			// The shipped settings are parsed, cheats is set to true, and the changed tree is
			// passed to Frames.flags.
			JSONNode flags = JSONNode.Parse(Frames.shippedFlags());
			flags.setField("cheats", JSONNode.newValue("true", false));
			myFlags = Frames.flags(flags);
		}

		public void Dispose()
		{
			myFlags.Dispose();
		}

		/// <summary>
		/// Read from the session on each use: it changes with each reload and is null outside the
		/// editor.
		/// </summary>
		private static LevelEditor editor
		{
			get { return EditorSession.getInstance().getEditor(); }
		}

		/// <summary>
		/// The current level object; the cast throws if it is not an EELevelObject.
		/// </summary>
		private static EELevelObject level
		{
			get { return (EELevelObject)LevelObject.getLevelObject(); }
		}

		/// <summary>
		/// The entity's transform data, whose x and y the tests compare to three decimals.
		/// </summary>
		private static TransformDataComponent2 place(GameEntity entity)
		{
			return entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
		}

		private static int layerOf(GameEntity entity)
		{
			return entity.getComponent<LayerState>(LayerState.TypeId).layerNumber;
		}

		/// <summary>The level's objects of the name, on every layer.</summary>
		private static List<GameEntity> all(string objectName)
		{
			List<GameEntity> found = new List<GameEntity>();
			// Layers run from 0 to getLayersCount() minus one; matching is by the
			// InteractionComponent name, so clones with the same name are found too.
			for (int layer = 0; layer < FeatureFlags.getLayersCount(); layer++)
				found.AddRange(level.getEntities(layer).Where(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() == Str.create(objectName)));
			return found;
		}

		private static List<string> selectedNames()
		{
			// Sorted by name so checks do not depend on the order of selecting.
			return editor.GetSelectedEntities().Select(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName().String).OrderBy(name => name).ToList();
		}

		/// <summary>The middle of the object's collider on the screen.</summary>
		private static Vector3 screenOf(BaseObject obj)
		{
			// Aimed at the collider's bounds center, the point clicks on the object use.
			return Camera.main.WorldToScreenPoint(obj.getCollider().bounds.center);
		}

		private static Vector3 screenOf(float x, float y)
		{
			return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
		}

		/// <summary>Presses the key with the modifiers held, and lets them go.</summary>
		internal static void press(KeyCode key, params KeyCode[] modifiers)
		{
			foreach (KeyCode modifier in modifiers)
				EngineHost.setKey(modifier, true);
			// Key down for one step and up for one step with the modifiers held; the modifiers go
			// up after, with a third step.
			EngineHost.setKey(key, true);
			EngineHost.step();
			EngineHost.setKey(key, false);
			EngineHost.step();
			foreach (KeyCode modifier in modifiers)
				EngineHost.setKey(modifier, false);
			EngineHost.step();
		}

		private static void clickAt(Vector3 screen, params KeyCode[] modifiers)
		{
			foreach (KeyCode modifier in modifiers)
				EngineHost.setKey(modifier, true);
			// The modifiers are held through the click and released before one more step.
			EngineHost.click(screen.x, screen.y);
			foreach (KeyCode modifier in modifiers)
				EngineHost.setKey(modifier, false);
			EngineHost.step();
		}

		/// <summary>Drags with the left button from the screen point by (dx, dy) world units, in steps, the modifiers held.</summary>
		private static void drag(Vector3 from, float dx, float dy, int steps, params KeyCode[] modifiers)
		{
			foreach (KeyCode modifier in modifiers)
				EngineHost.setKey(modifier, true);
			// The mouse is placed one step before the button goes down, so the press begins at the
			// start point.
			EngineHost.setMousePosition(from.x, from.y);
			EngineHost.step();
			EngineHost.setKey(KeyCode.Mouse0, true);
			EngineHost.step();
			for (int i = 1; i <= steps; i++)
			{
				// Each step goes 30 pixels per world unit times i / steps: dx 1 in 5 steps moves
				// 6, 12, 18, 24 and then 30 pixels from the start.
				EngineHost.setMousePosition(from.x + dx * 30f * i / steps, from.y + dy * 30f * i / steps);
				EngineHost.step();
			}
			// The button comes up at the end point, and the modifiers a step after it.
			EngineHost.setKey(KeyCode.Mouse0, false);
			EngineHost.step();
			foreach (KeyCode modifier in modifiers)
				EngineHost.setKey(modifier, false);
			EngineHost.step();
		}

		/// <summary>Does what loads a level into the editor, and steps until the editor has it (with a new HUD).</summary>
		private static void reload(Action action)
		{
			bool loaded = false;
			// The listener is set before action runs, so a load during action is not missed.
			ni.events.IListenerHolder holder = GameContext.eventBus.registerListener<LevelLoadedEvent>(evt => loaded = true);
			// The HUD from before; the wait below needs a different one, so the old HUD never
			// counts as the loaded editor.
			EditorWindow before = editor == null ? null : editor.HudWindow;
			action();
			Frames.until(() => loaded && editor != null && editor.HudWindow != null && editor.HudWindow != before && editor.HudWindow.isAlive());
			// Dropped so later loads do not reach this closure.
			holder.unlisten();
		}

		/// <summary>The level's start window comes in the editor too: its Start lets the objects be clicked.</summary>
		private static void letStartWindowGo()
		{
			// Waits for the start window, presses Start, waits for it to close and steps once more
			// before objects are clicked.
			Frames.until(() => RescueTeamLevel.myLevelStartWindow != null && RescueTeamLevel.myLevelStartWindow.isActive());
			Frames.click(RescueTeamLevel.myLevelStartWindow.getChildByName<NIButton>("StartButton"));
			Frames.until(() => !RescueTeamLevel.myLevelStartWindow.isActive());
			EngineHost.step();
		}

		/// <summary>Plays the level, enters the editor by its shortcut and lets its start window go.</summary>
		private static LevelEditor enter(int levelNumber)
		{
			Frames.start();
			Frames.play(levelNumber);
			// F2 is pressed only once the level is in play.
			Frames.until(() => LevelManager.InLevel);
			reload(() => press(KeyCode.F2));
			letStartWindowGo();
			return editor;
		}

		[Fact]
		public void TheShortcutEntersTheEditorWithItsHudAndLeavesIt()
		{
			enter(2);
			Assert.True(GameContext.isEditorMode());
			Assert.True(editor.HudWindow.isActive());
			// The level's main UI is hidden while the HUD is up.
			Assert.False(RescueTeamBootManager.myLevelMainUIWindow.isActive());
			EditorWindow hud = editor.HudWindow;
			Assert.NotNull(GameObject.Find("editorguide"));
			Frames.until(() => LevelManager.InLevel);

			// Leaving the editor takes no reload: the checks follow the press directly.
			press(KeyCode.F2);
			Assert.False(GameContext.isEditorMode());
			Assert.Null(editor);
			Assert.False(hud.isAlive());
			Assert.Null(GameObject.Find("editorguide"));
			Assert.True(RescueTeamBootManager.myLevelMainUIWindow.isActive());

			// Entered again, the new editor's shortcuts take the old ones' places: an arrow moves once.
			reload(() => press(KeyCode.F2));
			letStartWindowGo();
			GameEntity house = named(level, "house");
			// From x 0, 0.01 is exactly one arrow step.
			clickAt(screenOf(view(house)));
			press(KeyCode.RightArrow);
			Assert.Equal(0.01f, place(house).x, 3);
		}

		[Fact]
		public void ClicksShiftClicksEmptyClicksTheBandAndCtrlASelect()
		{
			enter(2);
			// Clicking the house selects it and makes its layer, 1, the current layer.
			clickAt(screenOf(view(named(level, "house"))));
			Assert.Equal(new[] { "house" }, selectedNames());
			Assert.Equal(1, editor.GetCurrentLayer());
			// The HUD's hover info starts with the name of the object under the mouse.
			Assert.StartsWith("house", editor.HudWindow.getChildByName<ni.game.based.text.TextObjectTMP>("EditorHoverInfo").GetComponent<TextMesh>().text);
			// Shift-click adds the tree; shift-clicking the house again takes it out.
			clickAt(screenOf(view(named(level, "tree"))), KeyCode.LeftShift);
			Assert.Equal(new[] { "house", "tree" }, selectedNames());
			clickAt(screenOf(view(named(level, "house"))), KeyCode.LeftShift);
			Assert.Equal(new[] { "tree" }, selectedNames());
			// A click on empty space at (-8, 5) clears the selection.
			clickAt(screenOf(-8f, 5f));
			Assert.Empty(selectedNames());

			// A band from empty space over the house and the well (the tree and the spots stand lower).
			Vector3 from = screenOf(4.5f, 0.5f);
			// From (4.5, 0.5) by (-5.7, -2.3) in four steps, the band ends near (-1.2, -1.8).
			drag(from, -5.7f, -2.3f, 4);
			Assert.Equal(new[] { "house", "well" }, selectedNames());

			// Ctrl+A selects as many entities as all layers hold together.
			press(KeyCode.A, KeyCode.LeftControl);
			int objects = 0;
			for (int layer = 0; layer < FeatureFlags.getLayersCount(); layer++)
				objects += level.getEntities(layer).Count;
			Assert.Equal(objects, editor.GetSelectionCount());
		}

		[Fact]
		public void DragsArrowsAndHomeEndMoveTheSelection()
		{
			enter(2);
			GameEntity house = named(level, "house");
			// Dragging the unselected house selects it and leaves it at (1, -1).
			drag(screenOf(view(house)), 1f, 0.5f, 5);
			Assert.Equal(new[] { "house" }, selectedNames());
			Assert.Equal(1f, place(house).x, 3);
			Assert.Equal(-1f, place(house).y, 3);

			// An arrow held moves on every frame.
			EngineHost.setKey(KeyCode.RightArrow, true);
			// Held for three steps, the arrow adds 0.01 per step: 1.00 to 1.03.
			EngineHost.step(3);
			EngineHost.setKey(KeyCode.RightArrow, false);
			EngineHost.step();
			Assert.Equal(1.03f, place(house).x, 3);
			// Shift with an arrow moves 0.1: y -1 to -0.9.
			press(KeyCode.UpArrow, KeyCode.LeftShift);
			Assert.Equal(-0.9f, place(house).y, 3);

			// Home takes x from 1.03 to -1.03 and End takes y from -0.9 to 0.9.
			press(KeyCode.Home);
			Assert.Equal(-1.03f, place(house).x, 3);
			press(KeyCode.End);
			Assert.Equal(0.9f, place(house).y, 3);
		}

		[Fact]
		public void AltDragAndAltArrowsClone()
		{
			enter(2);
			GameEntity house = named(level, "house");
			// With Alt held, the house stays at x 0 and a clone lands at (2, -0.5) on layer 1.
			drag(screenOf(view(house)), 2f, 1f, 4, KeyCode.LeftAlt);
			List<GameEntity> houses = all("house");
			Assert.Equal(2, houses.Count);
			GameEntity clone = houses.Single(entity => entity != house);
			Assert.Equal(0f, place(house).x, 3);
			Assert.Equal(2f, place(clone).x, 3);
			Assert.Equal(-0.5f, place(clone).y, 3);
			Assert.Equal(1, layerOf(clone));
			// The clone becomes the session's current entity.
			Assert.Same(clone, EditorSession.getInstance().getCurrentEntity());

			// Alt+Left clones the current entity, the clone, 0.1 to the left: x 2 to 1.9, y
			// unchanged.
			press(KeyCode.LeftArrow, KeyCode.LeftAlt);
			GameEntity third = all("house").Single(entity => entity != house && entity != clone);
			Assert.Equal(1.9f, place(third).x, 3);
			Assert.Equal(-0.5f, place(third).y, 3);
			Assert.Same(third, EditorSession.getInstance().getCurrentEntity());
		}

		[Fact]
		public void CopyPastesOntoTheCurrentLayerAndDeleteRemoves()
		{
			enter(2);
			clickAt(screenOf(view(named(level, "tree"))));
			// Copying adds no entity and empties the selection.
			press(KeyCode.C, KeyCode.LeftControl);
			Assert.Single(all("tree"));
			Assert.Empty(selectedNames());

			// Alpha2 makes layer 2 current; the paste lands there at the tree's x of 2, selected
			// and visible.
			press(KeyCode.Alpha2);
			press(KeyCode.V, KeyCode.LeftControl);
			List<GameEntity> trees = all("tree");
			Assert.Equal(2, trees.Count);
			GameEntity pasted = editor.GetSingleSelectedEntity();
			Assert.Equal(2, layerOf(pasted));
			Assert.Equal(2f, place(pasted).x, 3);
			Assert.True(view(pasted).gameObject.activeSelf);

			// A second paste makes three trees; Delete removes the selected copy, leaving two and
			// an empty selection.
			press(KeyCode.V, KeyCode.LeftControl);
			Assert.Equal(3, all("tree").Count);
			press(KeyCode.Delete);
			Assert.Equal(2, all("tree").Count);
			Assert.Empty(selectedNames());
		}

		[Fact]
		public void LayerKeysAltMinusPlusSwapsOrderSortingVisibilityAndFreezing()
		{
			enter(2);
			GameEntity house = named(level, "house");
			clickAt(screenOf(view(house)));
			// Alpha2 moves the selected house to layer 2 and makes that layer current.
			press(KeyCode.Alpha2);
			Assert.Equal(2, layerOf(house));
			Assert.Equal(2, editor.GetCurrentLayer());
			// Past the level's layers a number key does nothing.
			press(KeyCode.Alpha7);
			Assert.Equal(2, layerOf(house));
			// Alt+Minus moves it down a layer and Alt+Equals back up.
			press(KeyCode.Minus, KeyCode.LeftAlt);
			Assert.Equal(1, layerOf(house));
			press(KeyCode.Equals, KeyCode.LeftAlt);
			Assert.Equal(2, layerOf(house));

			// The current layer (2, with the house) swaps with the one below, and back.
			press(KeyCode.PageDown, KeyCode.LeftControl);
			// Layer 1 is now current, and the tree, on layer 1 before, is on layer 2.
			Assert.Equal(1, layerOf(house));
			Assert.Equal(1, editor.GetCurrentLayer());
			Assert.Equal(2, layerOf(all("tree").Single()));
			press(KeyCode.PageUp, KeyCode.LeftControl);
			Assert.Equal(2, layerOf(house));

			// In layer 1: the tree to the bottom and the top of the drawing order, and one step.
			GameEntity tree = all("tree").Single();
			Assert.Equal(1, layerOf(tree));
			clickAt(screenOf(view(tree)));
			press(KeyCode.LeftBracket, KeyCode.LeftControl);
			Assert.Same(tree, level.getEntities(1)[0]);
			// PageUp alone moves the tree one place up the order, from index 0 to 1; Ctrl+] then
			// puts it last.
			press(KeyCode.PageUp);
			Assert.Same(tree, level.getEntities(1)[1]);
			press(KeyCode.RightBracket, KeyCode.LeftControl);
			Assert.Same(tree, level.getEntities(1).Last());

			// Ctrl+O sorts every layer by y, Alt+O the current one (the lowest drawn last).
			press(KeyCode.O, KeyCode.LeftControl);
			Assert.Equal(level.getEntities(1).OrderByDescending(entity => place(entity).y).ToList(), level.getEntities(1));
			// Putting the tree first again breaks the sorted order, so Alt+O has to sort anew.
			press(KeyCode.LeftBracket, KeyCode.LeftControl);
			Assert.Same(tree, level.getEntities(1)[0]);
			press(KeyCode.O, KeyCode.LeftAlt);
			Assert.Equal(level.getEntities(1).OrderByDescending(entity => place(entity).y).ToList(), level.getEntities(1));

			// A hidden layer shows nothing. Ctrl+L applies the level's layer settings (shipped: each
			// shown and frozen): a frozen layer takes no click and Ctrl+A leaves it.
			editor.SetLayerVisible(1, false);
			// Hiding layer 1 deactivates the tree's view; Ctrl+L shows it again.
			Assert.False(view(tree).gameObject.activeSelf);
			press(KeyCode.L, KeyCode.LeftControl);
			Assert.True(view(tree).gameObject.activeSelf);
			// The selection is cleared first, so an empty list shows the click one unit above the
			// tree did not select it.
			clickAt(screenOf(-8f, 5f));
			clickAt(Camera.main.WorldToScreenPoint(view(tree).transform.position + new Vector3(0f, 1f, 0f)));
			Assert.Empty(selectedNames());
			press(KeyCode.A, KeyCode.LeftControl);
			Assert.DoesNotContain("tree", selectedNames());
			// Ctrl+Shift+A includes the frozen layer.
			press(KeyCode.A, KeyCode.LeftControl, KeyCode.LeftShift);
			Assert.Contains("tree", selectedNames());
		}

		[Fact]
		public void ZoomKeysScaleTheLevelAndTheOriginalPositionResetsIt()
		{
			enter(2);
			// Each zoom step changes the scale by 0.05: 1 to 1.05, then 1.00 and 0.95.
			press(KeyCode.KeypadPlus);
			Assert.Equal(1.05f, level.transform.localScale.x, 3);
			press(KeyCode.KeypadMinus);
			press(KeyCode.KeypadMinus);
			Assert.Equal(0.95f, level.transform.localScale.x, 3);
			// The level is moved by hand to (2, 1) so Ctrl+R has a position as well as a scale to
			// reset.
			level.transform.localPosition = new Vector3(2f, 1f, level.transform.localPosition.z);
			press(KeyCode.R, KeyCode.LeftControl);
			Assert.Equal(1f, level.transform.localScale.x, 3);
			Assert.Equal(0f, level.transform.localPosition.x, 3);
			Assert.Equal(0f, level.transform.localPosition.y, 3);
		}

		private static float houseX()
		{
			return place(named(level, "house")).x;
		}

		[Fact]
		public void UndoAndRedoGoBackAndForthInTheOrderDone()
		{
			enter(2);
			clickAt(screenOf(view(named(level, "house"))));
			// 0.01 for the arrow and 0.1 with Shift: x 0 to 0.11.
			press(KeyCode.RightArrow);
			press(KeyCode.RightArrow, KeyCode.LeftShift);
			Assert.Equal(0.11f, houseX(), 3);

			// Undo reloads the level, hence reload: the first takes back the Shift step, to 0.01,
			// and the level is still number 2.
			reload(() => press(KeyCode.Z, KeyCode.LeftControl));
			Assert.Equal(0.01f, houseX(), 3);
			Assert.Equal(2, level.getLevelNum());
			reload(() => press(KeyCode.Z, KeyCode.LeftControl));
			Assert.Equal(0f, houseX(), 3);

			// Ctrl+Shift+Z redoes in the same order: 0.01, then 0.11.
			reload(() => press(KeyCode.Z, KeyCode.LeftControl, KeyCode.LeftShift));
			Assert.Equal(0.01f, houseX(), 3);
			reload(() => press(KeyCode.Z, KeyCode.LeftControl, KeyCode.LeftShift));
			Assert.Equal(0.11f, houseX(), 3);
		}

		[Fact]
		public void CtrlSSavesTheLevelThatTheNextLoadReads()
		{
			// The save lands under the current directory's Assets path; finally deletes it whether
			// or not the asserts pass.
			string saved = Path.Combine(Directory.GetCurrentDirectory(), "Assets/Resources/Common/Data/Levels/level008.txt");
			try
			{
				enter(8);
				clickAt(screenOf(view(named(level, "foodbasket"))));
				// Shift+Right moves the food basket 0.1; after Ctrl+S the file exists and the
				// editor has nothing unsaved.
				press(KeyCode.RightArrow, KeyCode.LeftShift);
				press(KeyCode.S, KeyCode.LeftControl);
				Assert.True(File.Exists(saved));
				Assert.False(editor.IsUnsaved());

				// After leaving with F2, a fresh load of level008 shows the moved x of 0.1 and 4
				// entities on layer 1.
				press(KeyCode.F2);
				EELevelObject loaded = (EELevelObject)Frames.load("Data/Levels/level008");
				Assert.Equal(0.1f, place(named(loaded, "foodbasket")).x, 3);
				Assert.Equal(4, loaded.getEntities(1).Count);
				// The level's scripts, which the level's own writing leaves out, are saved with it.
				Assert.Equal(JsonSerializer.createFromDirectFile(Path.Combine(AppContext.BaseDirectory, "Resources/Data/Levels/level008.txt")).getArray("scripts").size(), loaded.getSerializer().getArray("scripts").size());
			}
			finally
			{
				File.Delete(saved);
			}
		}

		[Fact]
		public void ALevelThatCannotBeSavedSaysSo()
		{
			enter(2);
			// With canSave off, Ctrl+S opens exactly one InfoWindow, whose head text is the one
			// checked.
			editor.canSave = false;
			press(KeyCode.S, KeyCode.LeftControl);
			InfoWindow info = GameContext.windowManager.getWindows().OfType<InfoWindow>().Single();
			Assert.Equal("Уровень не может быть сохранен!", info.getChildByName<ni.game.based.text.TextObjectTMP>("HeadText").GetComponent<TextMesh>().text);
		}

		[Fact]
		public void InsertAddsADotWithItsSpotThatDragsAndDeletes()
		{
			enter(2);
			GameEntity tree = named(level, "tree");
			clickAt(screenOf(view(tree)));
			// Insert adds a dot to the selected tree and selects it, and the HUD's mode becomes
			// EditorMode.a.
			press(KeyCode.Insert);
			Dot dot = editor.selectedDot;
			Assert.NotNull(dot);
			Assert.Equal(EditorMode.a, editor.HudWindow.getMode());
			List<Dot> dots = new List<Dot>();
			// The dot is found through the tree's BlockerComponent lookup, and its spot hangs
			// under the tree's view.
			tree.getComponent<BlockerComponent>(BlockerComponent.TypeId).lookup(dots);
			Assert.Contains(dot, dots);
			Spot spot = editor.FindSpotForDot(dot);
			Assert.Same(view(tree), spot.Parent);

			// Dragging the spot by (0.5, 0.5) moves only the dot; the tree stays at x 2.
			drag(screenOf(spot), 0.5f, 0.5f, 5);
			Assert.Equal(0.5f, dot.myPosition.x, 3);
			Assert.Equal(0.5f, dot.myPosition.y, 3);
			Assert.Equal(2f, place(tree).x, 3);

			// Delete with the dot selected removes the dot and its spot but leaves the tree.
			press(KeyCode.Delete);
			dots.Clear();
			tree.getComponent<BlockerComponent>(BlockerComponent.TypeId).lookup(dots);
			Assert.DoesNotContain(dot, dots);
			Assert.Null(editor.FindSpotForDot(dot));
			Assert.False(spot.isAlive());
			Assert.Single(all("tree"));
		}

		/// <summary>Pages the HUD's palette on until the type's button shows, and presses it.</summary>
		private static void choose(string type)
		{
			BaseObject palette = editor.HudWindow.getChildByName<BaseObject>("EditorPalette");
			// Looks at PaletteItem1 to PaletteItem12 for an active button whose text equals the
			// type.
			Func<NIButton> item = () => Enumerable.Range(1, 12).Select(i => palette.getChildByName<NIButton>("PaletteItem" + i))
				.FirstOrDefault(button => button.isActive() && button.getChildByName<ni.game.based.text.TextObjectTMP>("Text").GetComponent<TextMesh>().text == type);
			// Each pass that finds no such button clicks PaletteNext; 20 is passed to until with
			// the check.
			Frames.until(() =>
			{
				if (item() != null)
					return true;
				Frames.click(palette.getChildByName<NIButton>("PaletteNext"));
				return false;
			}, 20);
			// The search runs again to press the button it finds.
			Frames.click(item());
		}

		private static string status()
		{
			return editor.HudWindow.getChildByName<ni.game.based.text.TextObjectTMP>("EditorStatus").GetComponent<TextMesh>().text;
		}

		[Fact]
		public void SelectingAnObjectAfterADotTakesThePanelBackToTheLayers()
		{
			enter(2);
			GameEntity house = named(level, "house");
			// After Insert the status names dots; selecting the house brings it back to layers.
			clickAt(screenOf(view(named(level, "tree"))));
			press(KeyCode.Insert);
			Assert.Contains("dots", status());
			clickAt(screenOf(view(house)));
			Assert.Contains("layers", status());
			// Ctrl+PageDown acts on layers again: the house's layer 1 swaps down to 0.
			press(KeyCode.PageDown, KeyCode.LeftControl);
			Assert.Equal(0, layerOf(house));
		}

		[Fact]
		public void CtrlBShowsAndHidesTheBorder()
		{
			enter(2);
			// Ctrl+B adds the EditorBorder object and a second Ctrl+B removes it.
			press(KeyCode.B, KeyCode.LeftControl);
			Assert.NotNull(GameObject.Find("EditorBorder"));
			press(KeyCode.B, KeyCode.LeftControl);
			Assert.Null(GameObject.Find("EditorBorder"));
		}

		[Fact]
		public void CtrlTKeepsTheLevelAsTempLevelThatCtrlShiftTLoadsAndCtrlAltTDeletes()
		{
			string temp = Path.Combine(Directory.GetCurrentDirectory(), "Assets/Resources/Common/Data/Levels/tempLevel.txt");
			try
			{
				enter(2);
				// Ctrl+T writes tempLevel.txt among the level files; finally deletes it in any
				// case.
				press(KeyCode.T, KeyCode.LeftControl);
				Assert.True(File.Exists(temp));
				clickAt(screenOf(view(named(level, "house"))));
				// The house moves 0.01, then Ctrl+Shift+T reloads the kept copy: x back to 0,
				// still level 2.
				press(KeyCode.RightArrow);
				reload(() => press(KeyCode.T, KeyCode.LeftControl, KeyCode.LeftShift));
				Assert.Equal(0f, houseX(), 3);
				Assert.Equal(2, level.getLevelNum());
				// Ctrl+Alt+T deletes the file.
				press(KeyCode.T, KeyCode.LeftControl, KeyCode.LeftAlt);
				Assert.False(File.Exists(temp));
				// With no temp level, Ctrl+Shift+T does nothing.
				press(KeyCode.T, KeyCode.LeftControl, KeyCode.LeftShift);
				// No reload is waited for; the HUD is checked after 50 plain steps.
				EngineHost.step(50);
				Assert.True(editor.HudWindow.isAlive());
			}
			finally
			{
				File.Delete(temp);
			}
		}

		[Fact]
		public void ClonesAndTheSavedLevelKeepTheNamesShown()
		{
			string saved = Path.Combine(Directory.GetCurrentDirectory(), "Assets/Resources/Common/Data/Levels/level005.txt");
			try
			{
				enter(5);
				// Alt-dragging the level's one woodpile up 4 units clones it, so exactly one
				// woodpile ends above y 2.
				drag(screenOf(view(all("woodpile").Single())), 0f, 4f, 4, KeyCode.LeftAlt);
				press(KeyCode.S, KeyCode.LeftControl);
				// After saving and leaving, the reloaded level's clone shows Woodpile as its popup
				// title when hovered.
				press(KeyCode.F2);
				Frames.loadLevel("Data/Levels/level005");
				PopupTests.hover(all("woodpile").Single(entity => place(entity).y > 2f));
				PopupTests.untilShown();
				Assert.Equal("Woodpile", PopupTests.text("myTitleHolder"));
			}
			finally
			{
				File.Delete(saved);
			}
		}

		[Fact]
		public void ThePaletteChoosesWhatCtrlNMakesAtTheMouseAndCtrlFFillsTheScreenWith()
		{
			enter(2);
			// With well chosen in the palette, Ctrl+N makes one at the mouse, (-6, 4), and makes
			// it the current entity.
			choose("well");
			Vector3 mouse = screenOf(-6f, 4f);
			EngineHost.setMousePosition(mouse.x, mouse.y);
			EngineHost.step();
			press(KeyCode.N, KeyCode.LeftControl);
			GameEntity well = EditorSession.getInstance().getCurrentEntity();
			Assert.Equal("well", EntityUtils.getMeshAnimatorName(well).String);
			Assert.Equal(-6f, place(well).x, 2);
			Assert.Equal(4f, place(well).y, 2);
			// Two wells: the level's own and the new one.
			Assert.Equal(2, all("well").Count);

			choose("sun");
			// Ctrl+F tiles the screen with the chosen sun: 4 × 9 × 7 + 1 = 253 suns, one tile at
			// (-17, -13).
			press(KeyCode.F, KeyCode.LeftControl);
			List<GameEntity> suns = all("sun");
			// Tiles of the sun's size (2 by 2) over the screen's four quarters, and the level's own sun.
			Assert.Equal(4 * 9 * 7 + 1, suns.Count);
			Assert.Contains(suns, sun => Mathf.Approximately(place(sun).x, -17f) && Mathf.Approximately(place(sun).y, -13f));
		}

		[Fact]
		public void InTheEditorHoveringAnObjectShowsNoInfoPopup()
		{
			enter(5);
			GameEntity woodpile = all("woodpile").Single();
			BaseObject view = place(woodpile).getBaseObject();
			// The mouse rests on the woodpile's frame center for 200 steps, and no info popup
			// object appears.
			Vector3 screen = Camera.main.WorldToScreenPoint(view.transform.position + view.calculateFrameAABB().center);
			EngineHost.setMousePosition(screen.x, screen.y);
			EngineHost.step(200);
			Assert.Null(GameObject.Find("RescueTeamLevelInfoPopup"));
		}

		[Fact]
		public void NextAndPreviousLevelOpenInTheEditor()
		{
			enter(8);
			// From level 8, Alt+PageDown opens level 1 and Alt+PageUp goes back to 8, each a
			// reload that keeps editor mode.
			reload(() => press(KeyCode.PageDown, KeyCode.LeftAlt));
			Assert.Equal(1, level.getLevelNum());
			Assert.True(GameContext.isEditorMode());
			reload(() => press(KeyCode.PageUp, KeyCode.LeftAlt));
			Assert.Equal(8, level.getLevelNum());
			Assert.True(editor.HudWindow.isActive());
		}
	}
}
