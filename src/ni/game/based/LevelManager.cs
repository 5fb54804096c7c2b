/*
 * Drives scene, level and window transitions for the game and announces each stage on the event
 * bus. A level or window load first clears gameplay tweens and jobs and can fade a black shade in.
 * It then fires LevelUnLoadedEvent and a start LoadSceneEvent. After a delay it tears down every
 * tracked scene, creates a fresh one, builds the level or window in it and fires the finish
 * LoadSceneEvent. The shade window and its tint are shared by the fade-in and fade-out tweens,
 * which replace each other through one tween field. Loaded paths go on a bounded stack, and a
 * static flag tracks whether a level is in play.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

using Trigger = ni.game.logic.Trigger;
using Str = ni.utils.str.Str;
using VariablesList = ni.utils.calc.VariablesList;
using ActionEvent = ni.game.gameresources.events.ActionEvent;
using NIMathUtils = ni.utils.math.NIMathUtils;
using ResourceSetEvent = ni.game.gameresources.events.ResourceSetEvent;
using DataModel = ni.core.DataModel;
using UIWindowLoadedEvent = ni.ui.UIWindowLoadedEvent;
using CalcVarBase = ni.utils.calc.CalcVarBase;
using UIWindowBaseObject = ni.ui.UIWindowBaseObject;
using WindowType = ni.ui.WindowType;
using CameraUtils = ni.camera.CameraUtils;
using GameContext = App.Settings.GameContext;
using TweenManager = App.Settings.TweenManager;
using TweenFinishedCallback = App.Settings.TweenFinishedCallback;
using EasingFunctions = App.Settings.EasingFunctions;
using TransformUtils = App.Settings.TransformUtils;
using NumberTween = c.NumberTween;
using TweenColor = e.TweenColor;

namespace ni.game.based
{
	/// <summary>
	/// Fired inside the level-build job after the level object exists and has its number, but
	/// before its file is read.
	/// </summary>
	public class LevelPreLoadEvent : ni.events.AbstractEvent
	{
		public LevelPreLoadEvent()
		{
		}
	}
	
	/// <summary>
	/// Fired last in a level build, after the level is loaded, positioned and added as the main
	/// window; LevelManager answers it by setting InLevel after a 500 delay.
	/// </summary>
	public class LevelLoadedEvent : ni.events.AbstractEvent
	{
		public readonly LevelObject levelObject;
		
		public LevelLoadedEvent(LevelObject levelObject)
		{
			this.levelObject = levelObject;
		}
	}
	
	/// <summary>
	/// Fired by LevelObject whenever the level is activated or deactivated, carrying the new state.
	/// </summary>
	public class LevelSetActiveEvent : ni.events.AbstractEvent
	{
		public LevelObject levelObject;
		public bool isActive;
	
		public LevelSetActiveEvent(LevelObject levelObject, bool isActive)
		{
			this.levelObject = levelObject;
			this.isActive = isActive;
		}
	}
	

	/// <summary>
	/// Fired at the start of each level or window load, before any teardown; LevelManager clears
	/// InLevel at once on it.
	/// </summary>
	public class LevelUnLoadedEvent : ni.events.AbstractEvent
	{
		public LevelUnLoadedEvent()
		{
		}
	}
	
	public class LevelManager
	{
		/// <summary>
		/// Created lazily by getShadeWindow and kept from then on; both shading tweens show it and
		/// drive its tint.
		/// </summary>
		private UIWindowBaseObject myShadeWindow;

		/// <summary>
		/// Every scene this manager will unload: the scenes open at construction plus each one
		/// created or loaded since; emptied after each unload.
		/// </summary>
		private readonly List<Scene> myScenes = new List<Scene>();
		/// <summary>
		/// Tint on the shade's offscreen texture; its alpha is what the fade tweens animate, 0
		/// clear to 1 black.
		/// </summary>
		private TweenColor myTint;
		/// <summary>
		/// Type handed to LevelObject.createLevelObject, so a game can use a subclass through
		/// setLevelObjectType.
		/// </summary>
		private System.Type myLevelObjectType = typeof(LevelObject);

		/// <summary>
		/// Static, so every manager shares it; it is set false as soon as a level unloads and true
		/// a delay after one loads.
		/// </summary>
		private static bool myInLevel = false;

		public static bool InLevel
		{
			set { myInLevel = value; }
			get { return myInLevel; }
		}
		
		/// <summary>
		/// Paths of loaded levels and windows, pushed as each build starts, with room for 100.
		/// </summary>
		private readonly C.BoundedStack<Str> myStates = new C.BoundedStack<Str>(100);
		/// <summary>
		/// Off until fadingOn is called; while off, both shading methods skip their tweens and
		/// finish at once.
		/// </summary>
		private bool myFading = false;
		/// <summary>
		/// Only grows, so sceneName never repeats a name within a run.
		/// </summary>
		private int sceneCounter = 0;
		/// <summary>
		/// The one running fade tween, in or out; destroyTween ends it before another starts.
		/// </summary>
		private NumberTween myShadingTween;
		
		/// <summary>
		/// Pops rather than peeks, so each call removes the path: the first call after a load
		/// returns that load's own path, the next one the load before it.
		/// </summary>
		public Str getPreviousStatePath()
		{
			return myStates.pop();
		}

		/// <summary>
		/// Reused instances: the isStarted true one is fired before teardown, the false one after
		/// the new content is built.
		/// </summary>
		private LoadSceneEvent startLoadingSceneEvent = new LoadSceneEvent(true);
		private LoadSceneEvent finishLoadingSceneEvent = new LoadSceneEvent(false);
		/// <summary>
		/// True while a fade-out runs; it makes repeated createUnshadingTween calls no-ops and
		/// freezes the fade-in's update lambda.
		/// </summary>
		private bool myShadingOut;

		/// <summary>
		/// Last positive level number read from a path, reused for temporary levels; -1 until one
		/// is read.
		/// </summary>
		private int myPrevLevelNum = -1;

		public LevelManager()
		{
			// Records the scenes already open at construction so the first unloadAllScenes removes
			// them too.
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				myScenes.Add(scene);
			}
			
			GameContext.eventBus.registerListener<LevelLoadedEvent>(onLevelLoadedHandler);
			GameContext.eventBus.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);
		}

		private void onLevelLoadedHandler(LevelLoadedEvent anEvent)
		{
			// Set through the job scheduler with a delay of 500 rather than at once.
			GameContext.jobScheduler.schedule(500, () => { InLevel = true; }, "test");
		}

		private void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
		{
			InLevel = false;
		}

		public void setLevelObjectType(System.Type levelObjectType)
		{
			myLevelObjectType = levelObjectType;
		}

		public void fadingOn()
		{
			myFading = true;
		}

		public UIWindowBaseObject getShadeWindow()
		{
			if(myShadeWindow == null)
			{
				// Built only once: a parentless window holding a 200 by 200 offscreen camera
				// texture with a black tint at half alpha.
				myShadeWindow = BaseObject.createObject<UIWindowBaseObject>(null, true);
				myShadeWindow.name = "ShadeWindow";
				
				OffscreenCameraTexture _offscreenCameraTexture = BaseObject.createObject<OffscreenCameraTexture>(null, true);
				myShadeWindow.addChild(_offscreenCameraTexture);
				_offscreenCameraTexture.myTextureSizeX = 200f;
				_offscreenCameraTexture.myTextureSizeY = 200f;
				_offscreenCameraTexture._onCreated();
				// A culling mask of -1 renders every layer; the four layers excluded below are
				// then taken out of it.
				_offscreenCameraTexture.getCamera().cullingMask = -1;
				
				myTint = _offscreenCameraTexture.AddComponent<TweenColor>();
				myTint.color = Color.black;
				myTint.alpha = 0.5f;
				myTint.updateShader();

				CameraUtils.excludeLayer(_offscreenCameraTexture.getCamera(), "Offscreen");
				CameraUtils.excludeLayer(_offscreenCameraTexture.getCamera(), "Offscreen1");
				CameraUtils.excludeLayer(_offscreenCameraTexture.getCamera(), "CompoundButton");
				CameraUtils.excludeLayer(_offscreenCameraTexture.getCamera(), "SlideArea");
				
				// Hidden until a shading tween shows it.
				myShadeWindow.setActive(false);

				GameContext.addWindow(myShadeWindow);
			}

			return myShadeWindow;
		}
		
		private static void destroyObjects(LinkedList<BaseObject> baseObjects)
		{
			// Re-reads First on every pass instead of following Next, and removes each head after
			// destroying it, so the loop ends only when the list is empty.
			for (LinkedListNode<BaseObject> node = baseObjects.First; node != null; node = baseObjects.First)
			{
				BaseObject baseObject = node.Value;

				baseObject.Parent = null;
				baseObject.destroy();
				baseObjects.RemoveFirst();
			}
		}
		
		public void unloadAllScenes()
		{
			// Layer children are destroyed first, while the level object can still be reached
			// through its static accessor.
			LevelObject levelObject = LevelObject.getLevelObject();
			
			if(levelObject != null)
			{
				destroyObjects(levelObject.BackgroundLayer.getChildren());
				destroyObjects(levelObject.GridgroundLayer.getChildren());
				destroyObjects(levelObject.ForegroundLayer.getChildren());
			}
			
			GameContext.windowManager.removeAllWindows();
			
			GameContext.soundManager.stopAllSounds();
			GameContext.soundManager.releaseSounds();

			GameObject gameObjectFind = GameObject.Find("LevelObjects");
			if (gameObjectFind != null)
			{
				// The name is cleared before destroy, so a later Find of "LevelObjects" matches
				// only the next level or window, which is given the same name.
				gameObjectFind.name = string.Empty;
				BaseObject.destroy(gameObjectFind);
			}
			
			// Unloads are only started here; the list is emptied without waiting for them to
			// finish.
			foreach (Scene scene in myScenes)
			{
				SceneManager.UnloadSceneAsync(scene);
			}
			
			myScenes.Clear();
			
			GameContext.collisionGroupManager.clearLists();
		}

		public string sceneName()
		{
			// Pre-increment: the first name is scene1, then scene2, and so on.
			++sceneCounter;
			return "scene" + sceneCounter;
		}

		public void createScene(string sceneName)
		{
			Scene scene = SceneManager.CreateScene(sceneName);
			// Made active so objects created next land in this scene, and tracked so the next
			// unload removes it.
			SceneManager.SetActiveScene(scene);
			myScenes.Add(scene);
		}

		public void loadScene(string sceneName)
		{
			// Single mode replaces every open scene; the new one is looked up by name and tracked
			// for the next unload.
			SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
			myScenes.Add(SceneManager.GetSceneByName(sceneName));
		}
		
		public void loadSceneAsync(string sceneName, int timeoutInMilliSeconds)
		{
			// Unlike the level and window loads, no events fire and no shade is shown; the whole
			// swap happens after the delay.
			GameContext.jobScheduler.schedule(timeoutInMilliSeconds, () =>
			{
				GameContext.levelManager.unloadAllScenes();
				
				loadScene(sceneName);
			}, "Transfer Scene : " + sceneName);
		}

		public static int getLevelNumFromPath(string path)
		{
			int result;
			// Keeps every digit of the path in order, so digits from all parts join:
			// "levels/level12" gives 12, but "world2/level5" gives 25. The level build uses a
			// result only when it is above zero.
			Regex regex = new Regex("[^0-9]");
			string number = regex.Replace(path, string.Empty);
			NIMathUtils.TryParse(number, out result);
			return result;
		}
		
		private void destroyTween()
		{
			if (myShadingTween != null)
			{
				myShadingTween.destroy(false);
				myShadingTween = null;
			}
		}

		/// <summary>
		/// Fades the shade from clear to black over 0.5 seconds with cubic ease-out, then runs
		/// tweenCompleted. With fading off, the shade is still shown and centred, but the callback
		/// runs at once.
		/// </summary>
		public void createShadingTween(TweenFinishedCallback tweenCompleted = null)
		{
			getShadeWindow().setActive(true);
			getShadeWindow().transform.localPosition = Vector3.zero;

			// Ends a running fade before this one starts, so only one tween writes the tint.
			destroyTween();

			if (!myFading)
			{
				if (tweenCompleted != null)
				{
					tweenCompleted();
				}
				
				return;
			}

			// Starts from transparent unless a fade-out was running; in that case the update lambda
			// also leaves the tint where the fade-out, destroyed above, left it, and the flag its
			// completion would have reset is reset when this tween completes.
			if (!myShadingOut)
			{
				myTint.alpha = 0;
				myTint.updateShader();
			}

			myShadingTween = new NumberTween(0.5f, 0f, 1f, EasingFunctions.easeOutCubic, (object value) =>
			{
				if(myShadingOut)
				{
					return;
				}
				
				myTint.alpha = (float) value;
				myTint.updateShader();
			}, false);

			// The callback runs before the tween is destroyed; for loads it only schedules the
			// teardown job, so the shade stays black until that job hides it.
			myShadingTween.addCompletedHandler(() =>
			{
				myShadingOut = false;

				if (tweenCompleted != null)
				{
					tweenCompleted();
				}

				destroyTween();
			});

			TweenManager.play(myShadingTween);
		}

		/// <summary>
		/// Fades from black to transparent over shadingTime seconds. A second call is ignored while
		/// a fade-out is running. myShadingOut is reset when the tween completes (or, when a shading
		/// tween destroys it, when that one completes), or at once if fading is off.
		/// </summary>
		public void createUnshadingTween(float shadingTime = 0.5f)
		{
			if (myShadingOut)
			{
				return;
			}

			myShadingOut = true;

			if (!myFading)
			{
				myShadingOut = false;
				return;
			}

			getShadeWindow().setActive(true);
			// Starts fully black whatever the tint was, then runs linearly to clear; at the end
			// the shade is hidden and the flag released.
			myTint.alpha = 1;
			myTint.updateShader();
			getShadeWindow().transform.localPosition = Vector3.zero;

			destroyTween();

			myShadingTween = new NumberTween(shadingTime, 1f, 0f, EasingFunctions.linear, (object value) =>
			{
				myTint.alpha = (float) value;
				myTint.updateShader();
			}, false);

			myShadingTween.addCompletedHandler(() =>
			{
				destroyTween();
				getShadeWindow().setActive(false);
				myShadingOut = false;
			});

			TweenManager.play(myShadingTween);
		}

		private void _loadLevelAsync(Str levelPath, int timeoutInMilliSeconds, bool directFile)
		{
			// InLevel is cleared before the delay starts, so gameplay sees the level as gone while
			// the shade is still up.
			GameContext.eventBus.fireEvent(new LevelUnLoadedEvent());

			GameContext.eventBus.fireEvent(startLoadingSceneEvent);
			
			GameContext.jobScheduler.schedule(timeoutInMilliSeconds, () =>
			{
				// The shade is hidden here directly, without a fade-out tween.
				getShadeWindow().setActive(false);

				GameContext.levelManager.unloadAllScenes();
				createScene(sceneName());
				// __system_loadLevel does its work in a scheduled job, so the level may not exist
				// yet when the finish event fires below.
				__system_loadLevel(levelPath, directFile);
				
				GameContext.eventBus.fireEvent(finishLoadingSceneEvent);
				
			}, "Load level : " + levelPath);
		}

		public void loadLevelAsync(Str levelPath, int timeoutInMilliSeconds, bool withShading = true, bool directFile = false)
		{
			// Listeners of beforeLevelUnLoaded still see running gameplay tweens and jobs, which
			// are cleared right after.
			GameContext.eventBus.fireEvent(new ActionEvent("beforeLevelUnLoaded"));
			
			TweenManager.destroyGameplayTweens();
			GameContext.gameplayJobManager.clear();
			GameContext.jobManager.clear();

			// With shading, teardown is queued only once the shade is black; without it, at once.
			if(withShading)
			{
				createShadingTween(() =>
				{
					_loadLevelAsync(levelPath, timeoutInMilliSeconds, directFile);
				});
			}
			else
			{
				_loadLevelAsync(levelPath, timeoutInMilliSeconds, directFile);
			}
		}

		/// <summary>
		/// Follows the same sequence as loadLevelAsync but always shades, and builds a window of
		/// type T in place of a level.
		/// </summary>
		public void loadWindowAsync<T>(Str windowPath, int timeoutInMilliSeconds, bool loadFromFile = true)
			where T : UIWindowBaseObject
		{
			GameContext.eventBus.fireEvent(new ActionEvent("beforeLevelUnLoaded"));

			TweenManager.destroyGameplayTweens();
			GameContext.gameplayJobManager.clear();
			GameContext.jobManager.clear();

			createShadingTween(() =>
			{
				GameContext.eventBus.fireEvent(new LevelUnLoadedEvent());

				GameContext.eventBus.fireEvent(startLoadingSceneEvent);
				
				GameContext.jobScheduler.schedule(timeoutInMilliSeconds, () =>
				{
					getShadeWindow().setActive(false);

					GameContext.levelManager.unloadAllScenes();
					createScene(sceneName());
					loadWindow<T>(windowPath, loadFromFile);
					
					GameContext.eventBus.fireEvent(finishLoadingSceneEvent);
				}, "Load window : " + windowPath);
			});
		}

		private void loadWindow<T>(Str windowPath, bool loadFromFile = true) where T : UIWindowBaseObject
		{
			// Pushed before the window exists, so the path is on the stack even if building the
			// window fails.
			myStates.push(windowPath);
					
			UIWindowBaseObject windowBaseObject = GameContext.windowManager.addWindowAsComponent(windowPath, typeof(T));
			// Named like a level object so that unloadAllScenes finds and destroys it on the next
			// load.
			windowBaseObject.name = "LevelObjects";

			if (loadFromFile)
			{
				windowBaseObject.loadFromFile(windowPath);
			}

			// Z is set both on the transform and in its transform data, keeping the two at 900, as
			// for levels.
			TransformUtils.setPositionZ(windowBaseObject.transform, 900f);
			windowBaseObject.TransformDataComponent.positionZ = 900f;

			GameContext.windowManager.addWindow(windowBaseObject, WindowType.Main);

			GameContext.eventBus.fireEvent(new UIWindowLoadedEvent(windowPath, windowBaseObject));
		}

		public void __system_loadLevel(Str levelPath, bool directFile)
		{
			myStates.push(levelPath);
			
			// All level setup runs in a job scheduled with no delay.
			GameContext.jobScheduler.schedule(0, () =>
			{
				// Every logic variable returns to its default before the new level is built, so no
				// value carries over from the previous level.
				List<CalcVarBase> variables = GameContext.logicManager.getVariables();

				for (int i = 0; i < variables.Count; i++)
				{
					variables[i].setDefaultValue();
				}

				LevelObject levelObject = LevelObject.createLevelObject(myLevelObjectType);
				
				// Example: "levels/level7" sets number 7 and remembers it; a later path containing
				// tempLevel is given 7 again without its digits being parsed. A path that yields
				// no positive number leaves the level number unset.
				if (!levelPath.String.Contains("tempLevel"))
				{
					int levelNum = getLevelNumFromPath(levelPath.String);
					if (levelNum > 0)
					{
						myPrevLevelNum = levelNum;
						levelObject.setLevelNum(levelNum);
					}
				}
				else
				{
					levelObject.setLevelNum(myPrevLevelNum);
				}
				
				GameContext.eventBus.fireEvent(new LevelPreLoadEvent());

				// A failed read is registered and the build goes on, so the level is still placed,
				// shown and announced with whatever it loaded.
				try
				{
					if (directFile)
					{
						levelObject.loadFromDirectFile(levelPath);
					}
					else
					{
						levelObject.loadFromFile(levelPath);
					}
				}
				catch (System.Exception e)
				{
					GameContext.exceptionManager.registerException(e, "");
				}

				TransformUtils.setPositionZ(levelObject.transform, 900f);
				levelObject.TransformDataComponent.positionZ = 900f;
				// Spreads the three layers 150 units apart in Z: 0, -150 and -300.
				levelObject.setScaleForZ(150);
				levelObject.onLoaded();

				// Variables tagged clearAfterLevelLoading are reset again, dropping whatever the
				// level load put in them.
				variables = GameContext.logicManager.getVariables(Str.create("clearAfterLevelLoading"));

				for (int i = 0; i < variables.Count; i++)
				{
					variables[i].setDefaultValue();
				}
				
				GameContext.windowManager.addWindow(levelObject, WindowType.Main);
				
				GameContext.eventBus.fireEvent(new LevelLoadedEvent(levelObject));
			}, "__system_loadLevel");
		}

		public void loadLevelOrWindow(Str startLevel, int timeout = 0)
		{
			// Ordinal, case-sensitive test: "ui/Windows/Menu" loads a window of the base type, and
			// "levels/level3" loads a level with shading. The timeout defaults to no delay.
			if (startLevel.String.IndexOf("Windows", System.StringComparison.Ordinal) != -1)
			{
				loadWindowAsync<UIWindowBaseObject>(startLevel, timeout);
			}
			else
			{
				loadLevelAsync(startLevel, timeout);
			}
		}
	}

	/// <summary>
	/// Carries whether a load is starting (true) or finished (false); LevelManager fires one shared
	/// instance of each.
	/// </summary>
	public class LoadSceneEvent : ni.events.AbstractEvent
	{
		public readonly bool 
			isStarted;

		public LoadSceneEvent(bool isStarted)
		{
			this.isStarted = isStarted;
		}
	}
}
