/*
 * Two paged info windows that rebuild their whole content on every setup call, with left and right
 * buttons whose listeners call setup again for the neighbouring index. LevelGuideWindow shows one
 * level: a localized title, stars and best time from the current player's Preferences, the
 * three-star time from the game data model, and one slide-area item with guide text, a level image
 * and per-resource amounts. PersonBiographyWindow fills one slide-area item from localized text
 * and GameConfig values, stacking text blocks downward by their measured heights and turning {n}
 * markers in two text blocks into rows of star icons built by createStar.
 */
using System;
using System.Collections.Generic;
using ni.game.based.ui; using NIButtonMesh = ni.game.based.ui.NIButton;
using ni.utils.str;
using ni.game.logic;
using ni.game.based;
using ni.utils.math;
using ni.core;
using ni.utils.calc;
using ni.game.based.text;
using ni.ui;
using UnityEngine;
using ni.animation.mesh;
using ni.animation;
using App.Settings;

namespace rescueteam.ui.extra
{
    public class LevelGuideWindow : UIWindowBaseObject
    {
        /// <summary>
        /// Layouts for the window opened outside and inside a level; openWindow picks one by
        /// isOnLevel.
        /// </summary>
        private static readonly Str str_DataWindows_ExtraBoxLevelGuide = Str.create("Data/Windows/ExtraBoxLevelGuide");
        private static readonly Str str_DataWindows_ExtraBoxLevelGuideOnLevel = Str.create("Data/Windows/ExtraBoxLevelGuideOnLevel");
        /// <summary>
        /// Data model fetched and read once, on the first setup that shows level times, then reused
        /// for later pages.
        /// </summary>
        private DataModel myGameDataModel;

        /// <summary>
        /// Re-entered from the paging buttons with the neighbouring level; isExtraLevel changes the
        /// label key and adds the "EXTRA_" prefix to the best-time key, while stars and level data
        /// are looked up by the bare level number.
        /// </summary>
        public void setup(int levelNumber, bool isExtraLevel = false)
        {
            if (isExtraLevel)
            {
                // The "{}" placeholder in the localized label is replaced with the level number
                // text.
                setTextAsIs("levelGuideLabel", GameContext.localization.getStr("%extra_level_guide_label%").Replace("{}", NumberText.ToText(levelNumber, false)));
            }
            else
            {
                setTextAsIs("levelGuideLabel", GameContext.localization.getStr("%level_guide_label%").Replace("{}", NumberText.ToText(levelNumber, false)));
            }

            setText("secondTitleText", String.Format(GameContext.localization.getStr(Str.create("%level_number%")), NumberText.ToText(levelNumber, false)));

            NIButtonMesh prevButton = this.getChildByName<NIButtonMesh>("LeftButton");
            NIButtonMesh nextButton = this.getChildByName<NIButtonMesh>("RightButton");

            // Paging is wired only when both buttons exist in the layout.
            if (prevButton != null && nextButton != null)
            {
                // Old listeners are dropped first because setup runs again from these listeners;
                // without this, each page visited would add one more handler and a single click
                // would page several times.
                prevButton.removeAllListeners();
                nextButton.removeAllListeners();
                // Level 1 has no previous page.
                prevButton.setEnabled(levelNumber > 1);
                prevButton.addListener((b) =>
                {
                    // A level number above FeatureFlags.getLevelsCount() is treated as an extra level, so
                    // paging back from the first extra level returns to a normal one.
                    int id = levelNumber - 1;
                    setup(id, id > FeatureFlags.getLevelsCount());
                });

                // Forward paging stops at the last level, getLevelsCount() plus getExtraLevelsCount(), and also at the first
                // level not yet passed unless both isOpenAllLevels() and isOpenAllGuides() are set.
                nextButton.setEnabled(levelNumber < FeatureFlags.getLevelsCount() + FeatureFlags.getExtraLevelsCount() && (levelNumber < LogicHelper.getFirstNotPassedLevel() || FeatureFlags.isOpenAllLevels() && FeatureFlags.isOpenAllGuides()));
                nextButton.addListener((b) =>
                {
                    // E.g. if getLevelsCount() returns 20, pressing next on level 20 calls
                    // setup(21, true) and shows the first extra level.
                    int id = levelNumber + 1;
                    setup(id, id > FeatureFlags.getLevelsCount());
                });
            }

            Str nameStart = GameContext.getCurrentPlayerName();

            // Saved stars decide how many of Star0..Star2 are visible; e.g. 2 stars show Star0 and
            // Star1 and hide Star2.
            int starsAmount = GameContext.Preferences.getInt(nameStart + "_STARS_LEVEL_" + levelNumber);
            for (int i = 0; i < 3; i++)
            {
                getChildByName<MeshAnimatorObject>("Star" + i).setActive(i < starsAmount);
            }

            // Only the best-time key uses this prefix, e.g. "<player>_BEST_TIME_LEVEL_EXTRA_3" for
            // extra level 3.
            string levelPrefix = isExtraLevel? "EXTRA_":"";

            // When level times are hidden, the four time labels below are hidden instead, each
            // only if the layout contains it.
            if (GameContext.isShowLevelTimes())
            {
                if (myGameDataModel == null)
                {
                    myGameDataModel = GameContext.getGame().getGameDataModel();
                    myGameDataModel.readData();
                }

                LevelData levelData = myGameDataModel.getLevelData(levelNumber);

                int timeWantedPlay = 0;
                if (levelData != null)
                {
                    // A level with no data shows a three-star time of 0.
                    timeWantedPlay = levelData.ThreeStarsLevelTime;
                }

                // ThreeStarsLevelTime is scaled by 1000 before going to the same formatter that
                // receives the saved best time unscaled; e.g. 90 becomes 90000.
                setTextAsIs("3starsTime", StringUtils.millisecondsToTimeString(timeWantedPlay * 1000));

                int myTime = GameContext.Preferences.getInt(nameStart + "_BEST_TIME_LEVEL_" + levelPrefix + levelNumber);

                setTextAsIs("yourTime", StringUtils.millisecondsToTimeString(myTime));
            }
            else
            {
                TextObjectTMP textObject3starsTimeLabel = getChildByName<TextObjectTMP>("3starsTimeLabel");
                if (textObject3starsTimeLabel != null)
                {
                    textObject3starsTimeLabel.setActive(false);
                }

                TextObjectTMP textObject3starsTime = getChildByName<TextObjectTMP>("3starsTime");
                if (textObject3starsTime != null)
                {
                    textObject3starsTime.setActive(false);
                }

                TextObjectTMP textObjectYourTimeLabel = getChildByName<TextObjectTMP>("yourTimeLabel");
                if (textObjectYourTimeLabel != null)
                {
                    textObjectYourTimeLabel.setActive(false);
                }

                TextObjectTMP textObjectYourTime = getChildByName<TextObjectTMP>("yourTime");
                if (textObjectYourTime != null)
                {
                    textObjectYourTime.setActive(false);
                }
            }

            // Clears the previous page's items before the grid is set up again.
            NISlideArea resultList = getChildByName<NISlideArea>("LevelGuideSlideArea");
            resultList.resetContent();

            IGridLayout grid = resultList.getContentContainer();
            grid.setGridItemTemplate("Data/Windows/ExtraPassingLevel");
            grid.setParameters(1, 0, 0.1f, 0.1f);
            // One grid item; the callback fills it with the guide text, the level logo and the
            // resource amounts.
            grid.setup(
                1,
                (int id, IWindowControl control) =>
                {
                    BaseObject obj = (BaseObject)control;
                    // The text key is "%level_<n>_guide%" and the logo mesh "extraguide<n>", both
                    // built from the bare level number.
                    obj.setText("guide_txt", "%level_" + levelNumber + "_guide%");
                    MeshAnimatorObject logo = obj.getChildByName<MeshAnimatorObject>("LevelLogo");
                    if (logo != null)
                    {
                        logo.setMesh(Str.create("extraguide" + levelNumber));
                        // Meshes inside the list are moved to the SlideArea layer, as the resource
                        // icons here and the biography icons are.
                        logo.myMeshAnimator.gameObject.layer = LayerMask.NameToLayer("SlideArea");
                    }

                    // Unlike the time display, this callback fetches and reads the data model anew
                    // each time it runs instead of using myGameDataModel.
                    DataModel dataModel = GameContext.getGame().getGameDataModel();
                    dataModel.readData();
                    LevelData leveldata = dataModel.getLevelData(levelNumber);

                    // Each resource variable is shown in the slot given by its resource order; a
                    // negative order, or a slot missing its icon or text child, leaves that
                    // resource out.
                    List<CalcVarBase> listVars = GameContext.logicManager.getVariables(SystemStrings.str_resource);

                    for (int i = 0; i < listVars.Count; i++)
                    {
                        Str resName = listVars[i].getName();

                        int order = GameContext.getGame().getGameDataModel().getResourceOrder(resName);
                        if (order >= 0)
                        {
                            MeshAnimatorObject icon = obj.getChildByName<MeshAnimatorObject>("resourceIcon" + order);
                            TextObjectTMP text = obj.getChildByName<TextObjectTMP>("resourceText" + order);

                            if (text != null && icon != null)
                            {
                                icon.setMesh(LogicHelper.getIconName(resName));
                                icon.myMeshAnimator.gameObject.layer = LayerMask.NameToLayer("SlideArea");

                                // A resource with no value in the level data, or a level with no data, shows 0.
                                int amount = 0;
                                object o = leveldata == null ? null : leveldata.getVariableValue(resName);
                                if (o != null)
                                {
                                    amount = TypeConvert.asInt(o);
                                }
                                text.setTextAsIs(StringUtils.formatInt(amount));
                            }
                        }
                    }
                });

            // Enables wheel scrolling of the rebuilt list.
            resultList.setWheelEnabled(true);
        }

        /// <summary>
        /// Returns the opened window; isOnLevel picks the layout used inside a level.
        /// </summary>
        public static LevelGuideWindow openWindow(bool isOnLevel = false)
        {
            if (isOnLevel)
            {
                return GameContext.windowManager.openWindowWithFog<LevelGuideWindow>(str_DataWindows_ExtraBoxLevelGuideOnLevel, WindowType.System, TweenFactory.aniShow);
            }
            else
            {
                return GameContext.windowManager.openWindowWithFog<LevelGuideWindow>(str_DataWindows_ExtraBoxLevelGuide, WindowType.System, TweenFactory.aniShow);
            }
        }

        /// <summary>
        /// Places the back button at the bottom left.
        /// </summary>
        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }
    }
    
    public class PersonBiographyWindow : UIWindowBaseObject
    {
        /// <summary>
        /// Unlike LevelGuideWindow, both buttons and the child objects below are used without null
        /// checks, so the layouts must contain them.
        /// </summary>
        public void setup(int index)
        {
            setText("secondTitleText", "%biographyPerson" + index + "%");
            setText("leftDataText", "%networkProfile%");

            NIButtonMesh prevButton = this.getChildByName<NIButtonMesh>("LeftButton");
            // Listeners are reset for the same reason as in LevelGuideWindow.setup: setup is
            // re-entered from them.
            prevButton.removeAllListeners();
            // Previous is enabled only above PersonBiographyMinIndex, and next only below
            // PersonBiographyMaxIndex, which bounds the paging.
            prevButton.setEnabled(index > GameConfig.PersonBiographyMinIndex());
            prevButton.addListener((b) =>
            {
                setup(index - 1);
            });

            NIButtonMesh nextButton = this.getChildByName<NIButtonMesh>("RightButton");
            nextButton.removeAllListeners();
            nextButton.setEnabled(index < GameConfig.PersonBiographyMaxIndex());
            nextButton.addListener((b) =>
            {
                setup(index + 1);
            });

            NISlideArea resultList = getChildByName<NISlideArea>("SlideArea");
            resultList.resetContent();

            IGridLayout grid = resultList.getContentContainer();
            grid.setGridItemTemplate("Data/Windows/ExtraBoxPersonBiographyItem");
            grid.setParameters(1, 0, 0.1f, 0.1f);
            // Layout runs top to bottom: each title or block keeps its template position and is
            // pushed down by the height of the text above it plus a gap, so these steps must stay
            // in this order.
            grid.setup(
                1,
                (int id, IWindowControl control) =>
                {
                    BaseObject obj = (BaseObject)control;

                    MeshAnimatorObject topIcon = obj.getChildByName<MeshAnimatorObject>("topIcon");
                    topIcon.setMesh(Str.create("headerprofile" + index));
                    TransformUtils.setLayerRecursively(topIcon.transform, LayerMask.NameToLayer("SlideArea"));

                    // Counts come from GameConfig keys such as "biographyFriends2" for index 2.
                    obj.setText("friendsCountText", GameConfig.GetInt("biographyFriends"+index).ToString());
                    obj.setText("followersCountText", GameConfig.GetInt("biographyFollowers" + index).ToString());
                    obj.setText("groupsCountText", GameConfig.GetInt("biographyGroups" + index).ToString());

                    MeshAnimatorObject secondIcon = obj.getChildByName<MeshAnimatorObject>("secondIcon");
                    secondIcon.setMesh(Str.create("extrarprofileint" + index));
                    TransformUtils.setLayerRecursively(secondIcon.transform, LayerMask.NameToLayer("SlideArea"));

                    TextObjectTMP textBlock1 = obj.getChildByName<TextObjectTMP>("textBlock1");
                    textBlock1.setText("%biographyPerson" + index + "TextBlock1%");
                    TextObjectTMP textBlock2 = obj.getChildByName<TextObjectTMP>("textBlock2");
                    textBlock2.setText("%biographyPerson" + index + "TextBlock2%");

                    float sizeBetweenText = 0.33f;

                    TextObjectTMP title1 = obj.getChildByName<TextObjectTMP>("title1");
                    title1.setText("%biographyPerson" + index + "Title1%");
                    Vector3 pos = title1.transform.localPosition;
                    // title1 goes below the taller of textBlock1 and textBlock2; e.g. heights 1.2
                    // and 0.8 move it down by 1.2 + 0.33 = 1.53.
                    title1.transform.localPosition = TransformUtils.addY(pos, -Mathf.Max(textBlock1.getTextHeight(), textBlock2.getTextHeight()) - sizeBetweenText);


                    TextObjectTMP textBlock3 = obj.getChildByName<TextObjectTMP>("textBlock3");
                    textBlock3.setText("%biographyPerson" + index + "TextBlock3%");
                    Vector3 pos2 = textBlock3.transform.localPosition;
                    textBlock3.transform.localPosition = TransformUtils.addY(pos2, -title1.getTextHeight() - sizeBetweenText);

                    TextObjectTMP title2 = obj.getChildByName<TextObjectTMP>("title2");
                    title2.setText("%biographyPerson" + index + "Title2%");
                    Vector3 pos5 = title2.transform.localPosition;
                    title2.transform.localPosition = TransformUtils.addY(pos5, -textBlock3.getTextHeight() - sizeBetweenText);

                    MeshAnimatorObject achieveIcon0 = obj.getChildByName<MeshAnimatorObject>("achieveIcon0");
                    // Achievement icons take their mesh names from GameConfig keys
                    // "biographyAchieveIcon<k>_<index>".
                    achieveIcon0.setMesh(GameConfig.GetString("biographyAchieveIcon0_" + index));
                    TransformUtils.setLayerRecursively(achieveIcon0.transform, LayerMask.NameToLayer("SlideArea"));

                    MeshAnimatorObject achieveIcon1 = obj.getChildByName<MeshAnimatorObject>("achieveIcon1");
                    achieveIcon1.setMesh(GameConfig.GetString("biographyAchieveIcon1_" + index));
                    TransformUtils.setLayerRecursively(achieveIcon1.transform, LayerMask.NameToLayer("SlideArea"));

                    MeshAnimatorObject achieveIcon2 = obj.getChildByName<MeshAnimatorObject>("achieveIcon2");
                    achieveIcon2.setMesh(GameConfig.GetString("biographyAchieveIcon2_" + index));
                    TransformUtils.setLayerRecursively(achieveIcon2.transform, LayerMask.NameToLayer("SlideArea"));

                    obj.setText("title3", "%biographyPerson" + index + "Title3%");

                    TextObjectTMP textBlock4 = obj.getChildByName<TextObjectTMP>("textBlock4");
                    // The localized block marks star ratings as {n}: splitting on '{' leaves plain
                    // text in the first piece, and each later piece starts with a count and then
                    // '}'. E.g. "Speed{3}\nAim{2}" gives three stars in row 0, two in row 1 and
                    // the text "Speed\nAim". Every '{' needs a later '}' in its piece, else
                    // Substring receives -1 and throws.
                    string[] spls4 = GameContext.localization.getStr("%biographyPerson" + index + "TextBlock4%").Split('{');

                    DisplayObject holder4 = obj.getChildByName<DisplayObject>("starsHolder1");

                    for (int i = 1; i < spls4.Length; i++)
                    {
                        string s = spls4[i];
                        int endBracket = s.IndexOf('}');
                        int starsCount = NIMathUtils.ParseToInt(s.Substring(0, endBracket));
                        spls4[i] = s.Substring(endBracket + 1);

                        for (int j = 0; j < starsCount; j++)
                        {
                            MeshAnimator star = createStar();
                            // Stars sit 0.31 apart within a row and rows sit 0.33 apart, starting
                            // at the holder's origin.
                            holder4.addChild(star, new Vector3( j * 0.31f,  -(i-1) * 0.33f, 0),false);
                        }
                    }

                    textBlock4.setText(string.Join("", spls4));
                    Vector3 stars4Pos = holder4.transform.localPosition;
                    // The holder is moved to 0.5 right of the text's width, keeping its y and z,
                    // so the stars start to the right of the text.
                    holder4.transform.localPosition = new Vector3(textBlock4.getTextWidth()+0.5f, stars4Pos.y, stars4Pos.z);

                    TextObjectTMP title4 = obj.getChildByName<TextObjectTMP>("title4");
                    title4.setText("%biographyPerson" + index + "Title4%");
                    Vector3 pos3 = title4.transform.localPosition;
                    title4.transform.localPosition = TransformUtils.addY(pos3, -textBlock4.getTextHeight() - sizeBetweenText);

                    TextObjectTMP textBlock5 = obj.getChildByName<TextObjectTMP>("textBlock5");
                    textBlock5.setText("%biographyPerson" + index + "TextBlock5%");
                    TextObjectTMP textBlock6 = obj.getChildByName<TextObjectTMP>("textBlock6");
                    Vector3 pos4 = textBlock6.transform.localPosition;
                    // textBlock6 sits 0.45 below textBlock5, a larger gap than the 0.33 used
                    // between titles and blocks.
                    textBlock6.transform.localPosition = TransformUtils.addY(pos4, -textBlock5.getTextHeight() - 0.45f);
                    string[] spls6 = GameContext.localization.getStr("%biographyPerson" + index + "TextBlock6%").Split('{');

                    // Same {n} parsing as for textBlock4, with the stars going into starsHolder2.
                    DisplayObject holder6 = obj.getChildByName<DisplayObject>("starsHolder2");

                    for (int i = 1; i < spls6.Length; i++)
                    {
                        string s = spls6[i];
                        int endBracket = s.IndexOf('}');
                        int starsCount = NIMathUtils.ParseToInt(s.Substring(0, endBracket));
                        spls6[i] = s.Substring(endBracket + 1);

                        for (int j = 0; j < starsCount; j++)
                        {
                            MeshAnimator star = createStar();
                            holder6.addChild(star, new Vector3(j * 0.31f, -(i - 1) * 0.33f, 0),false);
                        }
                    }

                    textBlock6.setText(string.Join("", spls6));
                    Vector3 stars6Pos = holder6.transform.localPosition;
                    holder6.transform.localPosition = new Vector3(textBlock6.getTextWidth() + 0.5f, stars6Pos.y, stars6Pos.z);


                    TextObjectTMP title5 = obj.getChildByName<TextObjectTMP>("title5");
                    title5.setText("%biographyPerson" + index + "Title5%");
                    Vector3 pos6 = title5.transform.localPosition;
                    // title5 goes 0.72 below textBlock6.
                    title5.transform.localPosition = TransformUtils.addY(pos6, -textBlock6.getTextHeight() - 0.72f);
                });

            resultList.setWheelEnabled(true);
        }

        /// <summary>
        /// Builds one new star icon from "smallstartimer1", on the SlideArea layer and held on
        /// frame 0 of idle0; each call creates a separate animator.
        /// </summary>
        private MeshAnimator createStar()
        {
            MeshAnimator star = AnimatorRegistry.createFromResource<MeshAnimator>(str_smallstartimer1, false);
            TransformUtils.setLayerRecursively(star.transform, LayerMask.NameToLayer("SlideArea"));
            star.setSequence(SystemStrings.str_idle0);
            star.setFrame(0);
            star.name = "star";
            return star;
        }

        private static Str str_smallstartimer1 = Str.create("smallstartimer1");

        /// <summary>
        /// Places the back button at the bottom left, as LevelGuideWindow does.
        /// </summary>
        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }
    }

}
