using App.Settings;
using Behaviours;
using ni.events;
using ni.game.based;
using ni.utils.messages;
using ni.utils.str;

namespace LevelEditing
{
	/// <summary>
	/// The level editor's session: the game makes one when it starts. Its shortcut (editor.toggle in
	/// Config/shortcuts), in a level of a game with cheats or in debug mode, turns the editor on (the
	/// level is played again as the editor's) and off. While the editor is on, the keys that go down
	/// go to it.
	/// </summary>
	public class EditorSession
	{
		private static readonly Str str_toggle = Str.create("editor.toggle");
		private static EditorSession myInstance;

		private LevelEditor myEditor;

		/// <summary>Makes the game's session (a new game, a new session).</summary>
		public static void init()
		{
			myInstance = new EditorSession();
		}

		private EditorSession()
		{
			LevelEditor.isLevelLoading = false;
			GameContext.shortcutManager.registerShortcutAction(str_toggle, toggle, canToggle, false);
			GameContext.eventBus.registerListener<KeyDownEvent>(evt =>
			{
				if (myEditor != null && GameContext.isEditorMode())
					myEditor.HandleKeyPress(evt);
			});
		}

		/// <summary>The session.</summary>
		public static EditorSession getInstance()
		{
			return myInstance;
		}

		/// <summary>The editor while it is on, or null.</summary>
		public LevelEditor getEditor()
		{
			return myEditor;
		}

		/// <summary>The current object: the one selected when exactly one is; else null.</summary>
		public GameEntity getCurrentEntity()
		{
			return myEditor == null ? null : myEditor.GetSingleSelectedEntity();
		}

		/// <summary>Lets the editor go (it has turned itself off).</summary>
		public static void releaseEditor()
		{
			myInstance.myEditor = null;
		}

		/// <summary>Loads the level of the number into the editor.</summary>
		public static void loadLevel(int levelNum)
		{
			LevelEditor.isLevelLoading = true;
			IListenerHolder loaded = null;
			loaded = GameContext.eventBus.registerListener<LevelLoadedEvent>(evt =>
			{
				loaded.unlisten();
				LevelEditor.isLevelLoading = false;
				myInstance.myEditor.SetEditorActive();
				myInstance.myEditor.SaveTempLevel(false);
			});
			GameContext.levelManager.loadLevelAsync(Str.create("Data/Levels/level" + StringUtils.intToStrWithLeadingZeros(levelNum, 3)), 0, true, false);
		}

		/// <summary>The editor may come on or go off in a level, with cheats or in debug mode.</summary>
		private static bool canToggle()
		{
			return (FeatureFlags.isCheatsAvailable() || FeatureFlags.isDebugMode()) && LevelManager.InLevel && !LevelEditor.isLevelLoading;
		}

		private void toggle()
		{
			if (myEditor != null)
			{
				myEditor.ResetEditorState();
				return;
			}
			GameContext.setEditorMode(true);
			LevelEditor editor = myEditor = new LevelEditor();
			editor.ReplayLevel();
			// The first snapshot: the level as it loads, so that the first edit can be undone.
			IListenerHolder loaded = null;
			loaded = GameContext.eventBus.registerListener<LevelLoadedEvent>(evt =>
			{
				loaded.unlisten();
				editor.SaveTempLevel(false);
			});
		}
	}
}
