/*
 * Positions screen-edge UI elements against the camera bounds, maps large icon names to small
 * ones, and runs a pooled "circles" highlight effect on entities. addCirclesEffect schedules jobs
 * that call _runCircle. _runCircle takes a circle from a per-color stack, attaches it under the
 * entity and plays a scale tween, then after a delay fades it out and hands it back to the pool
 * through freeCircle. All circle state is static and shared: the free-circle stacks, the list of
 * circles in play, the holder that parents free circles, and a level-unload listener tied to the
 * current event bus. When GameContext.eventManager changes, that state is dropped and rebuilt on
 * the next call.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using ni.game.based;
using ni.events;
using ni.animation;
using ni.animation.mesh;
using ni.utils;
using ni.utils.str;
using ni.utils.math;
using ni.ui;
using ni.game.based.ui; using NIButtonMesh = ni.game.based.ui.NIButton;
using ni.camera;
using ni.game.based.text;
using ni.game.logic;
using ni.utils.messages;
using ni.game.based.messages;
using App.Settings;
using LevelEditing; using C; using Entity = a.Entity;
using Synchronization;

namespace rescueteam.ui
{
    public static class RescueTeamUIHelper
    {
        /// <summary>
        /// Default circle count for addCirclesEffect; the repeating job is given this value minus
        /// one as its count.
        /// </summary>
        public const int maxCirclesCount = 100500;

        /// <summary>
        /// Explicit large-to-small icon name overrides, consulted before the prefix rule in
        /// getCustomSmallIconName.
        /// </summary>
        private static readonly Dictionary<Str, Str> customIconsDictionary = new Dictionary<Str, Str>();

        #region logo

        /// <summary>
        /// Places the logo so its left edge lies on the camera's left edge. Its x becomes minX plus
        /// half the logo width, rounded to 2 decimals, with y and z kept: for minX -8 and width 3,
        /// x = -6.5. A null logo is ignored.
        /// </summary>
        public static void setLogoPosition(MeshAnimatorObject logo)
        {
            if (logo != null)
            {
                Vector3 pos = logo.transform.localPosition;
                logo.transform.localPosition = new Vector3(
                    NIMathUtils.roundXdigits(CameraUtils.getMinX() + logo.getBoundsSize().x / 2, 2),
                    pos.y, pos.z);
            }
        }

        /// <summary>
        /// Like setLogoPosition but with a fixed 2.38 from the left edge instead of half the bounds
        /// width, so the result does not depend on the logo's size.
        /// </summary>
        public static void setSmallLogoPosition(MeshAnimatorObject logo)
        {
            if (logo != null)
            {
                Vector3 pos = logo.transform.localPosition;
                logo.transform.localPosition = new Vector3(
                    NIMathUtils.roundXdigits(CameraUtils.getMinX() + 2.38f, 2),
                    pos.y, pos.z);
            }
        }

        #endregion

        #region small custom icons

        /// <summary>
        /// Returns the mapped override if there is one. Otherwise a name starting with
        /// "sourcesicolarge" gets its "sourcesico" form, and any other name comes back unchanged.
        /// For "sourcesicolarge3" the result is "sourcesico3"; String.Replace swaps every
        /// occurrence, not only the prefix.
        /// </summary>
        public static Str getCustomSmallIconName(Str iconName)
        {
            if (customIconsDictionary.ContainsKey(iconName))
                return customIconsDictionary[iconName];

            if (iconName.String.StartsWith("sourcesicolarge"))
                return Str.create(iconName.String.Replace("sourcesicolarge", "sourcesico"));

            return iconName;
        }

        #endregion

        #region bottom panel

        /// <summary>
        /// Widens part index 2 of the background to fit the text, then shifts the background left
        /// and the text right by half the resulting window width. Both shifts are added to the
        /// current positions, so each call moves them again. Nothing happens if either object is
        /// null.
        /// </summary>
        public static void setBottomPanelPositionAndSize(Multiline backgroundMultiline, TextObjectTMP infoText, float minPartWidth = -1)
        {
            if (backgroundMultiline != null && infoText != null)
            {
                // A negative minPartWidth means none was given. It becomes twice how far the 16:9
                // right edge lies beyond 8.32, floored at 0: with getMaxX16x9 = 10 that is 3.36.
                if (minPartWidth < 0)
                    minPartWidth = (float)System.Math.Max((CameraUtils.getMaxX16x9() - 8.32f) * 2, 0f);

                // The part takes the text width less 5.6 but never less than the minimum: a text
                // width of 8 gives 2.4, which is raised to 3.36 in the example above.
                float newWindowWidth = (float)System.Math.Max(infoText.getTextWidth() - 5.6f, minPartWidth);
                backgroundMultiline.setPartWidth(2, newWindowWidth);
                backgroundMultiline.applyModifications();
                backgroundMultiline.transform.position = TransformUtils.addX(backgroundMultiline.transform.position, -backgroundMultiline.getWindowWidth() / 2);
                infoText.transform.localPosition = TransformUtils.addX(infoText.transform.localPosition, backgroundMultiline.getWindowWidth() / 2);
            }
        }

        #endregion

        #region buttons

        /// <summary>
        /// Pins the button 1.6 in from the camera's left edge, with x rounded to 2 decimals and y
        /// and z kept; null is ignored.
        /// </summary>
        public static void setLeftBottomButtonPosition(NIButtonMesh button)
        {
            if (button != null)
            {
                Vector3 pos = button.transform.localPosition;
                button.transform.localPosition = new Vector3(
                    NIMathUtils.roundXdigits(CameraUtils.getMinX() + 1.6f, 2),
                    pos.y, pos.z);
            }
        }

        /// <summary>
        /// Mirror of setLeftBottomButtonPosition: 1.6 in from the camera's right edge.
        /// </summary>
        public static void setRightBottomButtonPosition(NIButtonMesh button)
        {
            if (button != null)
            {
                Vector3 pos = button.transform.localPosition;
                button.transform.localPosition = new Vector3(
                    NIMathUtils.roundXdigits(CameraUtils.getMaxX() - 1.6f, 2),
                    pos.y, pos.z);
            }
        }

        #endregion

        #region circles

        /// <summary>
        /// Blackboard key under which each entity keeps its repeating circle job, so a later call
        /// can cancel it.
        /// </summary>
        static readonly Str str_otherCirclesRunnerJob = Str.create("otherCirclesRunnerJob");

        /// <summary>
        /// Local offset of a circle under its parent: centered, shifted 0.0003 along z.
        /// </summary>
        static readonly Vector3 circlePosition = new Vector3(0, 0, 0.0003f);

        /// <summary>
        /// Resource names per color; getCirclesResourceName picks among them, with green as the
        /// fallback.
        /// </summary>
        static readonly Str str_resourceRed = Str.create("highlight2");
        static readonly Str str_resourceGreen = Str.create("highlight1");
        static readonly Str str_resourceBlue = Str.create("highlightblue");

        /// <summary>
        /// Scale a circle is set to on creation and again before each run, so a pooled circle
        /// starts from the same scale as a new one.
        /// </summary>
        static readonly Vector3 defaultCircleScale = new Vector3(1, 0.5f, 1);

        /// <summary>
        /// Free circles, one stack per color key; getCirclesStack creates the stacks on demand.
        /// </summary>
        static readonly KeyedMap<Str, Stack<MeshAnimator>> myCirclesPool = new KeyedMap<Str, Stack<MeshAnimator>>();

        /// <summary>
        /// Circles taken from the pool and not yet freed; the level-unload listener frees all of
        /// them.
        /// </summary>
        static readonly List<MeshAnimator> myUsedCircles = new List<MeshAnimator>();

        /// <summary>
        /// Inactive object that parents free circles, created lazily by freeCircle and added to the
        /// current level.
        /// </summary>
        static BaseObject myCirclesHolder;

        static IListenerHolder myLevelUnloadedListener;

        /// <summary>
        /// Event bus on which myLevelUnloadedListener was registered; a different
        /// GameContext.eventManager means a new game.
        /// </summary>
        static EventBus myLevelUnloadedBus;

        /// <summary>
        /// Cancels the entity's repeating circle job if one is stored. Circles already running
        /// still fade out and return to the pool on their own. The first circle's job is never
        /// stored, so it still runs. The blackboard entry itself is left in place.
        /// </summary>
        public static void removeCirclesEffect(Entity entity)
        {
            ScheduledJob job = (ScheduledJob)entity.getObjectFromBlackboard(str_otherCirclesRunnerJob);
            if (job != null)
                GameContext.jobManager.cancel(job);
        }

        /// <summary>
        /// Starts the effect on the entity: one circle at once, then a repeating job scheduled with
        /// delay 800 and count circlesCount - 1, optionally stopped by a click. It also makes sure
        /// the shared pool belongs to the current event bus and that a level-unload cleanup
        /// listener is registered on it.
        /// </summary>
        public static void addCirclesEffect(Entity entity, Str circlesColor = null, int circlesCount = maxCirclesCount, bool stopOnClick = false)
        {
            // A null color means green; any other color except red or blue also gets the green
            // resource, through getCirclesResourceName.
            if (circlesColor == null)
                circlesColor = SystemStrings.str_green;

            removeCirclesEffect(entity);

            //если уже есть крупгы - удаляем их, чтобы не было дубликатов

            MeshAnimatorComponent original = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);

            // Zero-delay job for the first circle; it is not stored, so removeCirclesEffect cannot
            // cancel it. The mesh animator is read when the job runs, not when it is scheduled.
            GameContext.jobManager.schedule(0, new JobCallback(() =>
            {
                _runCircle(original.getMeshAnimator(), circlesColor);
            }), "FirstCircleRunnerJob", false, 0);

            // With circlesCount 1 only the first circle runs and nothing is stored on the
            // blackboard; with 5, the repeating job gets a count of 4.
            if (circlesCount > 1)
            {
                ScheduledJob otherCirclesRunnerJob =
                    GameContext.jobManager.schedule(800, new JobCallback(() =>
                {
                    _runCircle(original.getMeshAnimator(), circlesColor);
                }), "OtherCirclesRunnerJob", true, circlesCount - 1);

                // Stored so removeCirclesEffect can cancel it, including the call at the start of
                // the next addCirclesEffect on this entity.
                entity.setBlackboardValue(str_otherCirclesRunnerJob, otherCirclesRunnerJob);
            }

            if (stopOnClick)
            {
                // Declared outside the callbacks so the click callback can reach the holder and
                // unlisten itself.
                IListenerHolder mouseClickListener = null;
                // The listener is only registered after a delay of 1000, so clicks before then do
                // not stop the effect. The first click after that stops the effect and removes the
                // listener.
                GameContext.jobManager.schedule(1000, new JobCallback(() =>
                {
                    mouseClickListener = GameContext.eventManager.registerListener<MouseClickEvent>(new EventCallback<MouseClickEvent>((evt) =>
                    {
                        mouseClickListener.unlisten();
                        removeCirclesEffect(entity);
                    }));
                }), "addRemoveSelectorsListener", false, 0);
            }

            // A new game brings a new event bus: the last game's circles and listener stay behind.
            if (myLevelUnloadedBus != GameContext.eventManager)
            {
                myLevelUnloadedBus = GameContext.eventManager;
                // Nulled so the block below registers the unload listener on the new bus.
                myLevelUnloadedListener = null;
                myUsedCircles.Clear();
                myCirclesPool.clear();
                myCirclesHolder = null;
            }

            //зарегистрировать ивент на удаление всех циклов на выходе с уровня
            if (myLevelUnloadedListener == null)
            {
                // Registered once per event bus and kept in myLevelUnloadedListener, so later
                // calls do not add another.
                myLevelUnloadedListener = GameContext.eventManager.registerListener<LevelUnLoadedEvent>(
                new EventCallback<LevelUnLoadedEvent>((evt) =>
                {
                    // freeCircle gets false so it does not remove entries while this loop walks
                    // the list by index; the list is cleared in one step afterwards.
                    for (int i = 0; i < myUsedCircles.Count; i++)
                        freeCircle(myUsedCircles[i], false);
                    myUsedCircles.Clear();
                    // The pooled circles wait in a holder of the level and go with it.
                    myCirclesPool.clear();
                }));

            }
        }

        /// <summary>
        /// Plays one circle under parent. It takes a circle of the color from the pool and attaches
        /// it at circlePosition. It resets the scale and full alpha and starts the scale tween.
        /// After a delay of 2300 it plays a fade whose completion frees the circle.
        /// </summary>
        private static void _runCircle(
            BaseObject parent,
            Str circlesColor)
        {
            MeshAnimator circle = getCircleFromPool(circlesColor);

            parent.addChild(circle, circlePosition);

            // freeCircle does not reset scale or alpha, so a pooled circle keeps what its last run
            // left until these lines set them again.
            circle.transform.localScale = defaultCircleScale;

            circle.rendererHolder.setAlpha(1);
            circle.rendererHolder.updateShader();

            TweenManager.play(TweenFactory.scaleTween(circle.transform, 0.3f, 2.4f, true, 3f));

            // The fade is created now but played later by the job below. Its completion handler
            // and the level-unload listener are the only places that free a circle.
            Tween alphaTween = TweenFactory.alphaTween(circle.rendererHolder, true, 1, 0, 0.7f, null);
            alphaTween.addCompletedHandler(new TweenFinishedCallback(() =>
            {
                freeCircle(circle);
            }));

            GameContext.jobManager.schedule(2300, new JobCallback(() =>
            {
                TweenManager.play(alphaTween);
            }), "AlphaTweenRunnerJob", false, 0);

        }

        /// <summary>
        /// Pops a free circle of the color, or builds a new one from the color's resource when the
        /// stack is empty; either way it is added to myUsedCircles.
        /// </summary>
        private static MeshAnimator getCircleFromPool(Str circlesColor)
        {
            Stack<MeshAnimator> circlesStack = getCirclesStack(circlesColor);

            if (circlesStack.Count == 0)
            {
                MeshAnimator original = (MeshAnimator)AnimatorRegistry.createFromResource(getCirclesResourceName(circlesColor), true, false);
                original.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
                // The name carries the color; it has to match a case in getColorByCircleName for
                // freeCircle to push the circle back onto its own color's stack.
                original.name = "circle_" + circlesColor;
                original.transform.localScale = defaultCircleScale;
                myUsedCircles.Add(original);

                return original;
            }
            else
            {
                MeshAnimator circle = circlesStack.Pop();
                myUsedCircles.Add(circle);
                return circle;
            }
        }

        /// <summary>
        /// Returns a circle to the pool. It reparents the circle under the inactive holder and
        /// pushes it onto the stack of the color read from its name. By default it also drops the
        /// circle from myUsedCircles.
        /// </summary>
        private static void freeCircle(MeshAnimator circle, bool removeFromUsedCirclesList = true)
        {
            // The holder is made lazily, added to the current level and deactivated, so circles
            // parked under it are hidden along with it.
            if (myCirclesHolder == null)
            {
                myCirclesHolder = BaseObject.createObject<BaseObject>(null, true);
                myCirclesHolder.name = "CirclesHolder";
                GameContext.addToCurrentLevel(myCirclesHolder);
                myCirclesHolder.setActive(false);
            }

            myCirclesHolder.addChild(circle, new Vector3());
            getCirclesStack(getColorByCircleName(circle.name)).Push(circle);

            if (removeFromUsedCirclesList)
                myUsedCircles.Remove(circle);
        }

        /// <summary>
        /// Returns the stack for the color, creating and storing an empty one the first time a
        /// color is seen.
        /// </summary>
        private static Stack<MeshAnimator> getCirclesStack(Str color)
        {
            Stack<MeshAnimator> resStack = myCirclesPool.get(color);
            if (resStack == null)
            {
                resStack = new Stack<MeshAnimator>();
                myCirclesPool.set(color, resStack);
            }
            return resStack;
        }

        /// <summary>
        /// Red and blue get their own resources; every other color, green included, gets
        /// str_resourceGreen.
        /// </summary>
        private static Str getCirclesResourceName(Str color)
        {
            if (color == SystemStrings.str_red)
                return str_resourceRed;
            else
                if (color == SystemStrings.str_blue)
                    return str_resourceBlue;
                else
                    return str_resourceGreen;
        }

        /// <summary>
        /// Reverses the naming done in getCircleFromPool; any other name maps to Str.Empty, and the
        /// stack under that key is used.
        /// </summary>
        private static Str getColorByCircleName(string name)
        {
            switch (name)
            {
                case "circle_red":
                    return SystemStrings.str_red;
                case "circle_blue":
                    return SystemStrings.str_blue;
                case "circle_green":
                    return SystemStrings.str_green;
                default:
                    return Str.Empty;
            }
        }

        #endregion
    }
}
