/*
 * Pauses the game while this window is open and resumes it when the window hides. showNow clears
 * LevelManager.InLevel, pauses, fires PauseWindowEvent(true) and opens the window with fog,
 * registering it as a system window in the open callback. The continue button calls closeWindow,
 * which hides the window and sets InLevel again. It also restores tutorial scripts to their saved
 * state and fires PauseWindowEvent(false) from a zero-delay job. onHide unpauses, and a level
 * unload also calls onHide.
 */
using ni.game.based;
using ni.utils.str;
using ni.game.based.messages;
using ni.ui;
using ni.manuscript;
using ni.events;
using ni.utils.messages;
using ni.game.based.text;
using ni.game.based.ui; using NIButtonMesh = ni.game.based.ui.NIButton; using NIButtonBaseMesh = ni.game.based.ui.NIButtonBase; using AppBootstrap = a.AppBootstrap;
using ni.camera;
using ni.animation.mesh;
using rescueteam.ui.extra;
using ni.game.logic;
using App.Settings;
using Synchronization;

namespace rescueteam.ui
{
    public class UIWindowPauseObject : UIWindowBaseObject
    {
        NIButtonMesh myContinueButton;
        NIButtonMesh myReplayButton;
        NIButtonMesh myGuideButton;

        protected override void onCreated()
        {
            base.onCreated();

            myContinueButton = getChildByName<NIButtonMesh>("ContinueButton");
            if (myContinueButton != null)
            {
                myContinueButton.addListener(new NIButtonBaseMesh.onButtonPressed((evt) =>
                {
                    closeWindow();
                }));
            }

            myReplayButton = getChildByName<NIButtonMesh>("ReplayButton");

            myGuideButton = getChildByName<NIButtonMesh>("GuideButton");
            if (myGuideButton != null)
            {
                // Opens the level guide for the current level and mode; nothing happens when no
                // level object exists.
                myGuideButton.addListener(new NIButtonBaseMesh.onButtonPressed((evt) =>
                {
                    LevelObject currentLevel = LevelObject.getLevelObject();
                    if (currentLevel != null)
                        LevelGuideWindow.openWindow(true).setup(currentLevel.getLevelNum(), LogicHelper.isExtraMode());
                }));
            }

            // Unpauses on level unload even when the window was never closed through the continue
            // button.
            GameContext.eventManager.registerListener<LevelUnLoadedEvent>(
            new EventCallback<LevelUnLoadedEvent>((evt) =>
            {
                onHide();
            }));
        }

        public override void showNow()
        {
            LevelManager.InLevel = false;
            AppBootstrap.setGamePaused(true);
            GameContext.eventManager.fireEvent<PauseWindowEvent>(new PauseWindowEvent(true));
            LogicHelper.removeDarkenFromWindow(this);
            GameContext.windowManager.openWithFog<UIWindowPauseObject>(
                this,
                () =>
                {
                    // The window is added as a system window only in the open callback, and onShow
                    // then updates the replay button.
                    GameContext.windowManager.addWindow(this, WindowType.System);
                    onShow();

                },
                null);

        }

        protected override void onHide()
        {
            base.onHide();

            if (myContinueButton != null)
                myContinueButton.setEnabled(true);

            AppBootstrap.setGamePaused(false);

        }

        protected override void onShow()
        {
            base.onShow();

            // The replay button is enabled only for level numbers of 1 or more; with no level
            // object its state is left as it was.
            if (myReplayButton != null)
            {
                LevelObject currentLevel = LevelObject.getLevelObject();
                
                if (currentLevel != null)
				{
                    int levelNum = currentLevel.getLevelNum();
                    myReplayButton.setEnabled(levelNum >= 1);
				}
            }

        }
        private void closeWindow()
        {
            hideNow();
            LevelManager.InLevel = true;

            //резюмим скрипты
            ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, OptionsWindow.lastTutorialScriptsState);

            // The unpause event goes through a zero-delay job instead of being fired inside the
            // button press.
            GameContext.jobScheduler.schedule(0, new JobCallback(() =>
            {
                GameContext.eventManager.fireEvent<PauseWindowEvent>(new PauseWindowEvent(false));
            }), "FirePauseWindowEventJob", false, 0);
        }
    }
}
