/*
 * Checks core pieces of the game one at a time: windows built by a registered factory, button
 * presses and misses, script commands that open windows, debug keys, object teardown and text
 * lookup. Most tests boot with Frames.start; the event bus and job scheduler tests build their own
 * EventBus and JobScheduler instead. Sound checks go through playedSounds, which reads the clip
 * names of the AudioSource components on the Sounds object in the order GetComponents returns
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using App.Settings;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using Popups;
using rescueteam.manuscript;
using rescueteam.ui;
using Synchronization;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	public class CoreTests
	{
		/// <summary>
		/// Returns the clip names of the AudioSource components on the Sounds object, or an empty
		/// list when that object does not exist yet.
		/// </summary>
		private static List<string> playedSounds()
		{
			GameObject sounds = GameObject.Find("Sounds");
			return sounds == null ? new List<string>() : sounds.GetComponents<AudioSource>().Select(s => s.clip.name).ToList();
		}

		[Fact]
		public void GodBoxOpensThroughItsFabricAndClosesOnOk()
		{
			Frames.start();
			Str path = Str.create("Data/Windows/MessageGodBox");
			// The factory is registered for the path before openWindow, and the window opened for
			// that path is a GodBoxWindow.
			GameContext.windowManager.registerWindowFabric(path, new GodBoxWindowFactory());
			List<string> actions = new List<string>();
			// The holder lets the listener be dropped right after the window opens, so only the
			// creation action is recorded.
			IListenerHolder holder = GameContext.eventBus.registerListener<ActionEvent>(evt => actions.Add(evt.ACTION));

			UIWindowBaseObject window = GameContext.windowManager.openWindow<UIWindowBaseObject>(path, WindowType.Popup);
			holder.unlisten();

			Assert.IsType<GodBoxWindow>(window);
			Assert.Equal(new[] { "messageGodBoxCreated" }, actions);
			// Opening plays one sound; pressing OK adds a second source whose clip is named flying
			// scrolls_1.
			Assert.Equal(new[] { "flying scrolls" }, playedSounds());
			Assert.Contains("\"OK\"", EngineHost.printScreen());

			Frames.click(window.getChildByName<NIButton>("OK_btn"));
			Assert.Equal(new[] { "flying scrolls", "flying scrolls_1" }, playedSounds());
			// After OK the window is dead, its scene object is gone and the window manager no
			// longer lists it.
			Assert.False(window.isAlive());
			Assert.Null(GameObject.Find("MessageGodBox"));
			Assert.DoesNotContain(window, GameContext.windowManager.getWindows());
		}

		[Fact]
		public void ClickBesideAButtonDoesNotPressIt()
		{
			Frames.start();
			UIWindowBaseObject window = GameContext.windowManager.openWindow<GodBoxWindow>(Str.create("Data/Windows/MessageGodBox"), WindowType.Popup);
			// The button's world position in screen pixels, the base for the clicks beside it.
			Vector3 button = Camera.main.WorldToScreenPoint(window.getChildByName<NIButton>("OK_btn").transform.position);
			// A click 200 pixels to the right misses the button, so the window stays open.
			EngineHost.click(button.x + 200, button.y);
			Assert.True(window.isAlive());
			// Pressed on the button but let go elsewhere: no press either.
			EngineHost.setMousePosition(button.x, button.y);
			EngineHost.setKey(KeyCode.Mouse0, true);
			EngineHost.step();
			// The mouse moves 200 pixels up between press and release.
			EngineHost.setMousePosition(button.x, button.y + 200);
			EngineHost.setKey(KeyCode.Mouse0, false);
			EngineHost.step();
			Assert.True(window.isAlive());
		}

		[Fact]
		public void FaceTutorialBoxOpensFromItsScriptCommand()
		{
			Frames.start();
			// The command class is added to Manuscript before a script naming faceTutorialBox is
			// built.
			Manuscript.addFactoryClass(new OpenFaceTutorialBox());
			// Two identical commands: the second runs only after the first command's box is gone.
			Manuscript script = new Manuscript(new[] { Str.create("faceTutorialBox"), Str.create("faceTutorialBox") });
			script.start();

			FaceTutorialBox box = GameContext.windowManager.getWindows().OfType<FaceTutorialBox>().Single();
			// While the box is open the script stays at command 0; destroying it moves to command
			// 1, which opens a new box, so one box is open again.
			Assert.Equal(0, script.getCurrentCommand());
			box.destroy();
			Assert.Equal(1, script.getCurrentCommand());
			Assert.Single(GameContext.windowManager.getWindows().OfType<FaceTutorialBox>());
			// An unknown command name throws while the script is being built, before start.
			Assert.Throws<KeyNotFoundException>(() => new Manuscript(new[] { Str.create("noSuchCommand") }));
		}

		[Fact]
		public void F9ShowsTheBuildVersionTopLeftAndInALevelF7AndF8HideTheInterfaceAndItsBorder()
		{
			Frames.start();
			// F9 shows the build line in the top left GUI corner, here on the menu.
			EditorTests.press(KeyCode.F9);
			Assert.Contains("[GUI (0, 0)] Build: 1.0.0", EngineHost.printScreen());
			Frames.play(1);
			// The border of the level's main UI is looked up so F8's effect on it can be checked.
			BaseObject border = rescueteam.RescueTeamBootManager.myLevelMainUIWindow.getChildByName<BaseObject>("Border");
			EditorTests.press(KeyCode.F8);
			Assert.False(border.gameObject.activeSelf);
			// F7 hides the level interface, so its pause button drops out of the printed screen,
			// and a second F7 brings it back.
			EditorTests.press(KeyCode.F7);
			Assert.DoesNotContain("pause_btn", EngineHost.printScreen());
			EditorTests.press(KeyCode.F7);
			Assert.Contains("pause_btn", EngineHost.printScreen());
			// Over the menus the level's interface stays away.
			GameContext.eventBus.fireEvent(new ActionEvent("GOTO_MENU"));
			Frames.until(() => GameObject.Find("UserNameText") != null);
			// Pressed on the menu, F7 does not bring the pause button up.
			EditorTests.press(KeyCode.F7);
			Assert.DoesNotContain("pause_btn", EngineHost.printScreen());
			// A second F9 removes the build line.
			EditorTests.press(KeyCode.F9);
			Assert.DoesNotContain("Build:", EngineHost.printScreen());
		}

		[Fact]
		public void EventListenersMayUnlistenWhileHandling()
		{
			EventBus bus = new EventBus();
			List<string> calls = new List<string>();
			IListenerHolder first = null;
			IListenerHolder second = null;
			// The first listener unlistens itself and the second while handling a, so the second
			// does not hear a.
			first = bus.registerListener<ActionEvent>(evt => { calls.Add("first " + evt.ACTION); first.unlisten(); second.unlisten(); });
			second = bus.registerListener<ActionEvent>(evt => calls.Add("second " + evt.ACTION));
			// A listener on AbstractEvent hears every ActionEvent as well.
			bus.registerListener<AbstractEvent>(evt => calls.Add("any"));
			bus.fireEvent(new ActionEvent("a"));
			bus.fireEvent(new ActionEvent("b"));
			// Trace: a gives first a and any; b reaches only the any listener; after
			// second.listen(), c gives second c and any, while first stays off.
			second.listen();
			bus.fireEvent(new ActionEvent("c"));
			Assert.Equal(new[] { "first a", "any", "any", "second c", "any" }, calls);
		}

		[Fact]
		public void JobsRunInOrderAfterTheirDelay()
		{
			JobScheduler scheduler = new JobScheduler();
			List<string> runs = new List<string>();
			// A job scheduled from inside a running job does not run in the same update.
			scheduler.schedule(0, () => { runs.Add("a"); scheduler.schedule(0, () => runs.Add("inner"), "inner"); }, "a");
			scheduler.schedule(0, () => runs.Add("b"), "b");
			ScheduledJob cancelled = scheduler.schedule(0, () => runs.Add("cancelled"), "c");
			scheduler.schedule(50, () => runs.Add("late"), "late");
			// A repeating job with delay 20 and 2 as its last argument; isDone is true after its
			// second run.
			ScheduledJob repeated = scheduler.schedule(20, () => runs.Add("repeat"), "repeat", true, 2);
			scheduler.cancel(cancelled);
			// Trace, 20 per update: at 20 a, b and repeat run (c was cancelled, inner waits); at
			// 40 the second repeat and inner; at 60 late, due at 50; the final update of 100 adds
			// nothing, leaving 6 runs.
			scheduler.update(20);
			Assert.Equal(new[] { "a", "b", "repeat" }, runs);
			scheduler.update(20);
			Assert.Equal(new[] { "a", "b", "repeat", "repeat", "inner" }, runs);
			Assert.True(repeated.isDone());
			scheduler.update(20);
			Assert.Equal("late", runs.Last());
			scheduler.update(100);
			Assert.Equal(6, runs.Count);
		}

		[Fact]
		public void DestroyedObjectsDropHandlersListenersAndChildren()
		{
			Frames.start();
			BaseObject parent = BaseObject.createObject<BaseObject>();
			BaseObject child = BaseObject.createObject<BaseObject>();
			child.name = "child";
			// The child sits under the parent at an offset, so destroying the parent must take it
			// too.
			parent.addChild(child, new Vector3(1, 2, 0));
			List<string> seen = new List<string>();
			child.listenEvents<ActionEvent>(evt => seen.Add(evt.ACTION));
			child.addDestroyHandler(() => seen.Add("destroyed"));
			Assert.Same(child, parent.getChildByName<BaseObject>("child"));
			Assert.Null(parent.getChildByName<BaseObject>("nobody"));
			// getChildByName checks the type as well as the name: the child is no NIButton.
			Assert.Null(parent.getChildByName<NIButton>("child"));

			// The child hears before; after destroy it does not hear after, and its destroy
			// handler has run.
			GameContext.eventBus.fireEvent(new ActionEvent("before"));
			parent.destroy();
			GameContext.eventBus.fireEvent(new ActionEvent("after"));
			// One step passes before the scene is searched for the child object.
			EngineHost.step();
			Assert.Equal(new[] { "before", "destroyed" }, seen);
			Assert.False(child.isAlive());
			Assert.Null(GameObject.Find("child"));
		}

		[Fact]
		public void LocalizationTranslatesKnownKeysOnly()
		{
			// Both %ok% keys are replaced; the unknown %missing% stays as written.
			Assert.Equal("OK, %missing% and OK", GameContext.localization.getStr("%ok%, %missing% and %ok%"));
			// A Str with no keys comes back unchanged.
			Assert.Equal("no keys", GameContext.localization.getStr(Str.create("no keys")));
		}
	}
}
