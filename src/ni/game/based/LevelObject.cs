/*
 * Represents one loaded level. It builds background, gridground and foreground layers, reads its
 * name, triggers and scripts from the level's JSON, and pulls level strings and start values for
 * its number from the game data model. Star-time thresholds derive from the three-star time in the
 * start values, scaled by feature flags. Outside the editor, weather particles, a rain sound and a
 * self-rescheduling lightning job come from the start values. The parsed JSON is kept so comics,
 * dialogs and properties can be read later. The most recently created level is held statically,
 * and its number must be set before deserialization, because that number selects the data-model
 * entries.
 */
using System;
using UnityEngine;

using Trigger = ni.game.logic.Trigger;
using Str = ni.utils.str.Str;
using JsonSerializer = ni.serialization.JsonSerializer;
using ActionEvent = ni.game.gameresources.events.ActionEvent;
using ResourceSetEvent = ni.game.gameresources.events.ResourceSetEvent;
using NIMathUtils = ni.utils.math.NIMathUtils;
using DebugConfig = ni.utils.debug.DebugConfig;
using AchieveManager = ni.game.achievements.AchieveManager;
using GameContext = App.Settings.GameContext;
using FeatureFlags = App.Settings.FeatureFlags;
using Tween = App.Settings.Tween;
using TweenManager = App.Settings.TweenManager;
using TransformUtils = App.Settings.TransformUtils;
using SineEasing = App.Settings.SineEasing;
using ScheduledJob = Synchronization.ScheduledJob;
using NumberTween = c.NumberTween;
using TweenGroup = c.TweenGroup;
using TweenComponent = e.TweenComponent;
using SaturationFilter = e.SaturationFilter;

namespace ni.game.based
{
	public class LevelObject : SceneBaseObject
	{
		/// <summary>
		/// Selects level strings and start values in _unSerializeImpl, and stands in as the level
		/// name when the data gives none.
		/// </summary>
		private int myLevelNum;
		private string myLevelName;

		/// <summary>
		/// Three-star time in milliseconds, already multiplied by the level time multiplier; the
		/// other star times scale from it.
		/// </summary>
		private float myLevel3StarsTimeInMilliseconds;
		private bool myCompleted = false;
		/// <summary>
		/// Rain or snow particles of this level, replaced on each createWeatherEffects call.
		/// </summary>
		private ParticlesObject myWeatherObject = null;
		
		public ni.core.LevelData startValues
		{
			get { return myStartValues; }
		}

		/// <summary>
		/// Never null after deserialization: an empty array when the data has no triggers.
		/// </summary>
		private Trigger[] myTriggers;
		/// <summary>
		/// Null until loaded; while null, level-string reads return empty and writes are dropped.
		/// </summary>
		private C.KeyedMap<Str, Str> myLevelStrings;
		/// <summary>
		/// The level last made by createLevelObject; nothing here clears it.
		/// </summary>
		private static LevelObject levelObject;
		private ni.core.LevelData myStartValues;
		/// <summary>
		/// The JSON this level was read from, kept for the comics, dialog and property readers.
		/// </summary>
		private JsonSerializer mySerializer;

		public Trigger[] getTriggers()
		{
			return myTriggers;
		}
		
		/// <summary>
		/// Z spacing between layers; 0.2 until setScaleForZ is called, and LevelManager sets 150
		/// after loading.
		/// </summary>
		private float myScaleForZ = 0.2f;

		/// <summary>
		/// Places the layers at 0, -s and -2s in Z: with 150, background 0, gridground -150,
		/// foreground -300. The layers must already exist, so call it after prepareStructure.
		/// </summary>
		public void setScaleForZ(float scaleForZ)
		{
			myScaleForZ = scaleForZ;
			BackgroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, 0 * myScaleForZ));
			GridgroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, -1 * myScaleForZ));
			ForegroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, -2 * myScaleForZ));
		}
		
		public void setCompleted(bool isCompleted)
		{
			myCompleted = isCompleted;
		}
		
		public bool isCompleted()
		{
			return myCompleted;
		}
		
		/// <summary>
		/// Writes the name and each trigger before the base data; triggers are left out when the
		/// array was never built.
		/// </summary>
		public override void serialize(JsonSerializer serializer)
		{
			serializer.add("levelName", myLevelName);

			if (myTriggers != null)
			{
				JsonSerializer.Array triggersArray = serializer.addArray("triggers");

				for (int i = 0; i < myTriggers.Length; i++)
				{
					myTriggers[i].serialize(triggersArray.addItem());
				}
			}
			
			base.serialize(serializer);
		}

		/// <summary>Writes the level (as serialize gives it) to the file at the path, its folders made as needed.</summary>
		public void save(string path)
		{
			JsonSerializer serializer = new JsonSerializer();
			serialize(serializer);
			new ni.utils.TextFileWriter(path).write(serializer.serialize());
		}

		public ni.utils.calc.VariablesList getStartValues()
		{
			return myStartValues;
		}

		public Str getLevelString(Str levelString)
		{
			// Returns Str.Empty, never null, when the strings are not loaded yet or the key is
			// missing.
			if (myLevelStrings != null)
			{
				Str result = myLevelStrings.get(levelString);
				if (result != null)
				{
					return result;
				}
			}
			return Str.Empty;
		}

		public void setLevelString(Str levelString, Str value)
		{
			if (myLevelStrings != null)
			{
				myLevelStrings.set(levelString, value);
			}
		}

		public int getLevelNum()
		{
			return myLevelNum;
		}

		public void setLevelNum(int num)
		{
			// Zero and negative numbers are refused by throwing, so callers pass only numbers
			// already checked as positive.
			if (num <= 0)
			{
				throw new a.NullArgumentException("Trying to set zero or negative level num: " + num);
			}

			myLevelNum = num;
		}

		public string getLevelName()
		{
			return myLevelName;
		}

		public void setLevelName(string levelName)
		{
			myLevelName = levelName;
		}

		/// <summary>
		/// Sums both factors plus one: with factors 0.5 and 0.5 and a three-star time of 60000 ms,
		/// 2 * 60000 = 120000 ms.
		/// </summary>
		public float getLevelMaxTime()
		{
			return (FeatureFlags.getTwoStarsTimeFactor() + FeatureFlags.getOneStarTimeFactor() + 1) * getLevel3StarsTime();
		}

		/// <summary>
		/// Virtual so a level type can supply its own base time; every other threshold here is a
		/// multiple of it.
		/// </summary>
		public virtual float getLevel3StarsTime()
		{
			return myLevel3StarsTimeInMilliseconds;
		}

		public float getLevel2StarsTime()
		{
			// With a two-star factor of 0.5 and 60000 ms for three stars: 1.5 * 60000 = 90000 ms.
			return (FeatureFlags.getTwoStarsTimeFactor() + 1) * getLevel3StarsTime();
		}

		public float getLevel1StarsTime()
		{
			return (FeatureFlags.getOneStarTimeFactor() + FeatureFlags.getTwoStarsTimeFactor() + 1) * getLevel3StarsTime();
		}
		
		public JsonSerializer getSerializer()
		{
			return mySerializer;
		}
		
		protected override void onSetActive(bool isActive)
		{
			base.onSetActive(isActive);
			// Reports each activation change on the event bus after the base handling.
			GameContext.eventBus.fireEvent(new LevelSetActiveEvent(this, isActive));
		}
		
		private void OnApplicationFocus(bool hasFocus) 
		{
			// When the app loses focus outside the editor during an unfinished level with no
			// tutorial running, the game is paused. In builds with cheats, this happens only if
			// the EnableGamePause debug setting, true by default, allows it.
			if (GameContext.isEditorMode())
			{
				return;
			}

			if (!hasFocus && !isCompleted() && !tutorial.TutorialManager.isTutorialActive())
			{
				if (!FeatureFlags.isCheatsAvailable() || DebugConfig.getBool("EnableGamePause", true))
				{
					GameContext.eventBus.fireEvent(new ActionEvent("PAUSE_GAME"));
				}
			}
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// Kept before anything else, so the later readers see this level's JSON.
			mySerializer = serializer;
			myLevelName = serializer.getString("levelName", string.Empty);
			// An absent or empty name falls back to the level number, so a level numbered 4 is
			// named "4".
			if (string.IsNullOrEmpty(myLevelName))
			{
				myLevelName = myLevelNum.ToString();
			}

			// Children are destroyed immediately, not at frame end, so the layers built next are
			// the only children.
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
			}
			
			prepareStructure(serializer);

			// onCreated is held back from the base call and run once at the end, after triggers,
			// start values and scripts exist.
			base._unSerializeImpl(serializer, false);

			JsonSerializer.Array triggersArray = serializer.getArray("triggers");

			if (triggersArray != null)
			{
				myTriggers = new Trigger[triggersArray.size()];

				for (int i = 0; i < myTriggers.Length; i++)
				{
					Trigger trigger = new Trigger(GameContext.logicManager, false);

					// A trigger naming a missing variable is logged but still stored and started,
					// so the array stays as long as the data's list.
					try
					{
						trigger.unSerialize(triggersArray.getItem(i));
					}
					catch (ni.game.logic.LogicManager.VariableNotFoundException e)
					{
						GameContext.exceptionManager.addException(e, "Trigger cannot be created: " + trigger.getAction(),
							"Нужно поправить переменную " + e.myVarName + " для триггера " + trigger.getAction() + " в файле уровня");
					}

					myTriggers[i] = trigger;
					trigger.startListen();
				}

				// Triggers stop listening when the level is destroyed.
				addDestroyHandler(() =>
				{
					for (int i = 0; i < myTriggers.Length; i++)
					{
						myTriggers[i].stopListen();
					}
				});
			}
			else
			{
				myTriggers = new Trigger[0];
			}
			
			ni.core.DataModel dataModel = GameContext.getGame().getGameDataModel();
			// Data is read fresh from the model for this level's number; with no start values, the
			// three-star time defaults to 60 seconds.
			dataModel.readData();
			myLevelStrings = dataModel.getLevelStrings(myLevelNum);
			myStartValues = dataModel.getLevelData(myLevelNum);
			
			int time = 60;
			
			if(myStartValues != null)
			{
				// Each start value lowers the achievement counter of the same name by its value
				// and is announced as a resource set to that value.
				myStartValues.forEach((ni.utils.calc.Variable variable) =>
				{
					AchieveManager.reduceAchieveCounter(variable.getName(), ni.utils.math.TypeConvert.asFloat(variable.getValue()));
					
					GameContext.eventBus.fireEvent(new ResourceSetEvent(variable.getName(), ni.utils.math.TypeConvert.asFloat(variable.getValue())));
				});	
				
				time = myStartValues.ThreeStarsLevelTime;
			}
			
			// Example: a three-star time of 90 s puts 90000 in the logic variable; with a level
			// time multiplier of 1.5 the stored time is 135000 ms, while the variable keeps the
			// unscaled value.
			int millisec = time * 1000;
			GameContext.logicManager.getVariable(ni.game.logic.LogicHelper.str_3stars_level_time).setValue(millisec);
			myLevel3StarsTimeInMilliseconds = millisec;
			myLevel3StarsTimeInMilliseconds *= FeatureFlags.getLevelTimeMultiplier();
			
			BackgroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, 0 * myScaleForZ));
			GridgroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, -1 * myScaleForZ));
			ForegroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, -2 * myScaleForZ));

			// Scripts are replaced, not appended, so reading the level again does not duplicate
			// them.
			myScripts.Clear();
			myScripts.AddRange(ni.manuscript.ManuscriptEngine.addScripts(serializer.getArray("scripts")));

			if (callOnCreate)
			{
				onCreated();
			}
			
			// Weather comes last, after onCreated.
			createWeatherEffects();
		}

		private AudioSource rainSound;
		
		/// <summary>
		/// Editor sessions get no weather. Any previous weather object is destroyed and its rain
		/// sound stopped first, so calling this again never stacks two effects.
		/// </summary>
		public void createWeatherEffects()
		{
			if(GameContext.isEditorMode())
			{
				return;
			}

			if(myStartValues != null)
			{
				if(myWeatherObject != null)
				{
					myWeatherObject.destroy();
				}

				if (rainSound != null)
				{
					rainSound.Stop();
				}

				// Weather needs both an animator and a sequence; a type other than rain or snow
				// leaves the old effect destroyed and makes no new one.
				if(!String.IsNullOrEmpty(myStartValues.WeatherAnimator) && !String.IsNullOrEmpty(myStartValues.WeatherSequence))
				{
					if (myStartValues.Weather == "rain")
					{
						rainSound = GameContext.soundManager.playSound("rain", true);
						
						myWeatherObject = ParticlesEffects.rain(Str.create(myStartValues.WeatherAnimator), Str.create(myStartValues.WeatherSequence), myStartValues.WeatherStartSizeX,	myStartValues.WeatherStartSizeY, myStartValues.WeatherParticleAngle + myStartValues.WeatherAngle,	myStartValues.WeatherIntensity, myStartValues.WeatherSpeed);
						myWeatherObject.TransformDataComponent.pivotable = false;
						GridgroundLayer.addChild(myWeatherObject);
						// Rain sits at height 14 and snow at 6, both at -150 in Z, first pointed
						// straight down at 90 degrees.
						myWeatherObject.transform.localPosition = new Vector3(0, 14, -150);
						myWeatherObject.transform.eulerAngles = new Vector3(90f, 0f, 0f);

						// A slant tilts the particles: -20 gives (70, 90, 90), 20 gives (70, 270,
						// 270), and 0 keeps (90, 0, 0).
						if (myStartValues.WeatherAngle < 0)
						{
							myWeatherObject.transform.eulerAngles = new Vector3(90 + myStartValues.WeatherAngle, 90f, 90f);
						}
						else if (myStartValues.WeatherAngle > 0)
						{
							myWeatherObject.transform.eulerAngles = new Vector3(90 - myStartValues.WeatherAngle, 270f, 270f);
						}
						
						if(myStartValues.IsLightning)
						{
							createLightningEffectJob(myWeatherObject);
						}
					}

					else if (myStartValues.Weather == "snow")
					{
						// Snow repeats the rain setup without a sound.
						myWeatherObject = ParticlesEffects.snow(Str.create(myStartValues.WeatherAnimator), Str.create(myStartValues.WeatherSequence), myStartValues.WeatherStartSizeX,myStartValues.WeatherStartSizeY, myStartValues.WeatherParticleAngle + myStartValues.WeatherAngle,	myStartValues.WeatherIntensity, myStartValues.WeatherSpeed);
						myWeatherObject.TransformDataComponent.pivotable = false;
						GridgroundLayer.addChild(myWeatherObject);
						myWeatherObject.transform.localPosition = new Vector3(0, 6, -150);
						myWeatherObject.transform.eulerAngles = new Vector3(90f, 0f, 0f);

						if (myStartValues.WeatherAngle < 0)
						{
							myWeatherObject.transform.eulerAngles = new Vector3(90 + myStartValues.WeatherAngle, 90f, 90f);
						}
						else if (myStartValues.WeatherAngle > 0)
						{
							myWeatherObject.transform.eulerAngles = new Vector3(90 - myStartValues.WeatherAngle, 270f, 270f);
						}
						
						if(myStartValues.IsLightning)
						{
							createLightningEffectJob(myWeatherObject);
						}
					}
				}
			}
		}
		
		public void stopWeather()
		{
			stopWeatherObject();
			stopLightning();
		}

		public void stopWeatherObject()
		{
			if (myWeatherObject != null)
			{
				// Stops looping rather than destroying, so particles already spawned can finish;
				// the rain sound stops at once.
				myWeatherObject.loop = false;
			}
			
			if (rainSound != null)
			{
				rainSound.Stop();
			}
		}
		
		public void stopLightning()
		{
			// Cancels the newest scheduled flash; the weather particles are left alone.
			GameContext.gameplayJobManager.cancel(lightningJob);
		}

		/// <summary>
		/// Holds only the newest lightning job, since each flash schedules the next one.
		/// </summary>
		private ScheduledJob lightningJob;
		/// <summary>
		/// Lightning particles made on the first flash and reused by later ones.
		/// </summary>
		private ParticlesObject myAutoLightning;

		private void createLightningEffectJob(ParticlesObject rain)
		{
			// Runs on the gameplay job manager, which the level loads clear; the delay comes from
			// randomNormal(10000, 15000).
			lightningJob = GameContext.gameplayJobManager.schedule(NIMathUtils.randomNormal(10000, 15000), () =>
			{
				GameContext.soundManager.playSound("lighting", false);
				
				if(myAutoLightning == null)
				{
					myAutoLightning = ParticlesEffects.autoLightning(Str.create("partsnow"), Str.create("idle0"));
					GridgroundLayer.addChild(myAutoLightning);
				}
				
				// Each flash moves the bolt to an X from randomNormal(-6, 6) at height 9 and tilts
				// it by a random angle, mirrored as for the weather.
				myAutoLightning.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
				myAutoLightning.transform.localPosition = new Vector3(NIMathUtils.randomNormal(-6, 6), 9, -150);

				float angle = NIMathUtils.randomNormal(-45, 45);

				if (angle < 0)
				{
					myAutoLightning.transform.eulerAngles = new Vector3(-90 + angle, 90f, 90f);
				}
				else if (angle > 0)
				{
					myAutoLightning.transform.eulerAngles = new Vector3(-90 - angle, 270f, 270f);
				}
				
				myAutoLightning.play();
				
				// Once the rain object is gone, both the screen flash and the next scheduling are
				// skipped, which ends the chain.
				if(rain.isAlive())
				{
					// Four steps drive the third channel of the saturation filter from 0.25 to
					// -0.25, then 0.3, then -0.25 and finally 0.
					Tween tween1 = createLightningEffect(0.15f, 0.25f, -0.25f);
					Tween tween2 = createLightningEffect(0.2f, -0.25f, 0.3f);
					Tween tween3 = createLightningEffect(0.15f, 0.3f, -0.25f);
					Tween tween4 = createLightningEffect(0.2f, -0.25f, 0f);

					TweenGroup tweenGroup = new TweenGroup(false);
					
					tweenGroup.addTween(tween1);
					tweenGroup.addTween(tween2);
					tweenGroup.addTween(tween3);
					tweenGroup.addTween(tween4);
					
					// Registered on the rain's tween component under "lightning".
					rain.getEntity().getComponent<TweenComponent>(TweenComponent.TypeId).addTween(Str.create("lightning"), tweenGroup);
					
					TweenManager.play(tweenGroup);

					// Unless screen effects are kept, the saturation filter is removed after the
					// flash.
					if (!GameContext.keepsScreenEffects())
					{
						tweenGroup.addCompletedHandler(() =>
						{
							SaturationFilter saturationFilter = GameContext.getGameScreen().GetComponent<SaturationFilter>();

							if (saturationFilter != null)
							{
								saturationFilter.destroy();
							}
						});
					}
				
					createLightningEffectJob(rain);
				}
			}, "lightning");
		}

		private Tween createLightningEffect(float duration, float startValue, float finishValue)
		{
			// Fetches or adds the filter on every tick, so a flash still works after an earlier
			// one removed it; only the third channel changes.
			return new NumberTween(duration, startValue, finishValue, SineEasing.easeOut, (object value) =>
			{

				float val = (float) value;

				SaturationFilter saturationFilter = TransformUtils.getOrAddComponent<SaturationFilter>(GameContext.getGameScreen());

				Vector4 colorAdjust = saturationFilter.colorAdjust;
				
				saturationFilter.colorAdjust = new Vector4(colorAdjust.x, colorAdjust.y, val, colorAdjust.w);
				
				saturationFilter.updateShader();

			}, false);

		}
		
		/// <summary>The level's scripts ("scripts" of its data), handed to the script engine as it loads.</summary>
		protected readonly System.Collections.Generic.List<ni.manuscript.Manuscript> myScripts = new System.Collections.Generic.List<ni.manuscript.Manuscript>();

		/// <summary>The comic told before the level ("comics": "foreword", its frames), or null.</summary>
		public ni.game.briefings.Comics getForewordComics()
		{
			return getComics("foreword");
		}

		/// <summary>The comic told after the level ("comics": "afterword"), or null.</summary>
		public ni.game.briefings.Comics getAfterwordComics()
		{
			return getComics("afterword");
		}

		private ni.game.briefings.Comics getComics(string which)
		{
			// Null when no JSON is kept, when there is no "comics" object, or when no array has
			// that name.
			JsonSerializer comics = mySerializer == null ? null : mySerializer.getObject("comics");
			JsonSerializer.Array frames = comics == null ? null : comics.getArray(which);
			return frames == null ? null : new ni.game.briefings.Comics(frames);
		}

		/// <summary>The level's dialog of the name ("dialogs" of its data), or null.</summary>
		public ni.game.briefings.Dialog getDialog(string dialogName)
		{
			JsonSerializer dialogs = mySerializer == null ? null : mySerializer.getObject("dialogs");
			JsonSerializer dialog = dialogs == null ? null : dialogs.getObject(dialogName);
			return dialog == null ? null : new ni.game.briefings.Dialog(dialog);
		}

		/// <summary>The level's properties ("properties" of its data: name to a whole number), in order.</summary>
		public System.Collections.Generic.List<ni.utils.calc.Variable> getProperties()
		{
			System.Collections.Generic.List<ni.utils.calc.Variable> properties = new System.Collections.Generic.List<ni.utils.calc.Variable>();
			// Rebuilt from the JSON on each call; values are cast to long, so 3.7 becomes 3 and a
			// missing value gives 0.
			JsonSerializer data = mySerializer == null ? null : mySerializer.getObject("properties");
			if (data != null)
				foreach (string key in data.getKeys())
					properties.Add(new ni.utils.calc.Variable(Str.create(key), (long)data.getFloat(key, 0f)));
			return properties;
		}

		/// <summary>The property's value (a whole number, as long), or null.</summary>
		public object getPropertyValue(Str propertyName)
		{
			// Searches a freshly built list, so each lookup rebuilds every property.
			ni.utils.calc.Variable property = getProperties().Find(variable => variable.getName() == propertyName);
			return property == null ? null : property.getValue();
		}

		/// <summary>Gets an empty level of the size ready for the level editor; a kind of level builds what it needs.</summary>
		public virtual void prepareForEditor(int xSize, int ySize)
		{
		}

		/// <summary>
		/// Virtual so a level type can build its own structure; the base builds three named layers,
		/// spaced by the current Z scale, each added as a child.
		/// </summary>
		protected virtual void prepareStructure(JsonSerializer serializer)
		{
			BackgroundLayer = BaseObject.createObject<DisplayObject>();
			BackgroundLayer.name = "background";
			addChild(BackgroundLayer);
			BackgroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, 0 * myScaleForZ));

			GridgroundLayer = BaseObject.createObject<DisplayObject>();
			GridgroundLayer.name = "gridground";
			addChild(GridgroundLayer);
			GridgroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, -1 * myScaleForZ));

			ForegroundLayer = BaseObject.createObject<DisplayObject>();
			ForegroundLayer.name = "foreground";
			addChild(ForegroundLayer);
			ForegroundLayer.TransformDataComponent.setPosition(new Vector3(0f, 0f, -2 * myScaleForZ));
		}

		/// <summary>
		/// Called by LevelManager after the level is read and placed, before it is added as a
		/// window.
		/// </summary>
		public virtual void onLoaded()
		{
		}

		public void setStartValue(Str key, IComparable value)
		{
			if (myStartValues == null)
			{
				// With no start values yet, an empty set is made, seeded with the three-star time
				// truncated to int, so 135000.7 gives 135000.
				myStartValues = new ni.core.LevelData((int) myLevel3StarsTimeInMilliseconds);
			}
			myStartValues.addVariable(new ni.utils.calc.Variable(key, value));
		}

		public object getStartValue(Str key)
		{
			if (myStartValues == null)
			{
				myStartValues = new ni.core.LevelData((int) myLevel3StarsTimeInMilliseconds);
			}
			return myStartValues.getVariableValue(key);
		}

		public static LevelObject getLevelObject()
		{
			if (levelObject != null)
			{
				return levelObject;
			}

			return null;
		}

		public static LevelObject createLevelObject(Type levelObjectType)
		{
			// Replaces the static level with a new object of the type; the name "LevelObjects" is
			// what unloadAllScenes looks for.
			levelObject = BaseObject.createObject<LevelObject>(levelObjectType, false);
			levelObject.name = "LevelObjects";
			return levelObject;
		}
	}
}
