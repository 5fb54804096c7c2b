/*
 * Shows a paged shop with a fixed number of item slots per page and lets the current player buy
 * items with points stored in Preferences under the player's name. onCreated finds the tab, icon,
 * button and text children by indexed names. It wires tab buttons to setPage and purchase buttons
 * to a handler that checks the cost, deducts the points, marks the item purchased, saves and calls
 * setPage again. setPage redraws the whole page from the stored state, so changes to points or
 * purchases only show once it runs. An item number is the page number times items per page plus
 * the slot index, and getItemCost maps it to a configured cost.
 */
using System;
using ni.game.based;
using ni.utils.str;
using ni.game.based.messages;
using ni.ui;
using ni.manuscript;
using ni.events;
using ni.utils.messages;
using ni.game.based.text;
using ni.game.based.ui; using NIButtonMesh = ni.game.based.ui.NIButton; using NIButtonBaseMesh = ni.game.based.ui.NIButtonBase; using NumberTween = c.NumberTween; using ni.utils;
using UnityEngine;
using ni.camera;
using ni.animation.mesh;
using ni.game.logic;
using ni.game.achievements;
using ni.utils.math;
using App.Settings;

using rescueteam.logic;

namespace rescueteam.ui
{
    public class ShopWindow : UIWindowBaseObject
    {
        /// <summary>
        /// These arrays are indexed by tab or by slot on a page, not by item number; an entry stays
        /// null where no child with the expected name exists.
        /// </summary>
        NIButtonMesh[] myTabButtons = new NIButtonMesh[GameConfig.ShopNumberOfTabs()];
        MeshAnimatorObject[] myShopIcons = new MeshAnimatorObject[GameConfig.ShopItemsOnPage()];
        MeshAnimatorObject[] myBackTabs = new MeshAnimatorObject[GameConfig.ShopNumberOfTabs()];
        NIButtonMesh[] myExploreButtons = new NIButtonMesh[GameConfig.ShopItemsOnPage()];
        TextObjectTMP[] myPurchasedTexts = new TextObjectTMP[GameConfig.ShopItemsOnPage()];
        /// <summary>
        /// Page shown by the last setPage call; the purchase handler uses it to turn a slot into an
        /// item number.
        /// </summary>
        int myPageNumber;
        /// <summary>
        /// Built on the first purchase that finds a compass, then restarted for later ones.
        /// </summary>
        Tween myCompassTween;
        /// <summary>
        /// Counter animation of the latest purchase; each purchase destroys the previous one before
        /// making its own.
        /// </summary>
        Tween myCoinsTween;
        TextObjectTMP myShopPointsText;
        TextObjectTMP myInfoText;

        protected override void onCreated()
        {
            base.onCreated();

            myShopPointsText = getChildByName<TextObjectTMP>("ShopPointsText");
            myInfoText = getChildByName<TextObjectTMP>("InfoText");

            // Achievement listening lasts as long as this window: started here and stopped by the
            // destroy handler.
            AchieveManager.startListen();
            addDestroyHandler(new HookHandler(() =>
            {
                AchieveManager.stopListen();
            }));

            for (int i = 0; i < GameConfig.ShopNumberOfTabs(); i++)
            {
                NIButtonMesh tabButton = getChildByName<NIButtonMesh>("tab_button" + i);
                if (tabButton != null)
                {
                    myTabButtons[i] = tabButton;
                    // The tab index is found by comparing the pressed button with myTabButtons by
                    // reference.
                    tabButton.addListener(new NIButtonBaseMesh.onButtonPressed((btn) =>
                    {
                        for (int j = 0; j < myTabButtons.Length; j++)
                        {
                            if (myTabButtons[j] == btn)
                            {
                                setPage(j);
                                break;
                            }
                        }
                    }));

                    myBackTabs[i] = getChildByName<MeshAnimatorObject>("back_tab" + i);
                }
            }

            for (int i = 0; i < GameConfig.ShopItemsOnPage(); i++)
            {
                myPurchasedTexts[i] = getChildByName<TextObjectTMP>("purchased_text" + i);

                myShopIcons[i] = getChildByName<MeshAnimatorObject>("item_image" + i);

                NIButtonMesh exploreButton = getChildByName<NIButtonMesh>("purchase_button" + i);
                if (exploreButton != null)
                {
                    myExploreButtons[i] = exploreButton;
                    exploreButton.addListener(new NIButtonBaseMesh.onButtonPressed((btn) =>
                    {
                        // Stays 0 if the pressed button is not found in myExploreButtons.
                        int itemId = 0;
                        for (int j = 0; j < myExploreButtons.Length; j++)
                        {
                            if (myExploreButtons[j] == btn)
                            {
                                itemId = j;
                                break;
                            }
                        }

                        // With 4 items per page, slot 2 on page 1 is item 6.
                        int itemNumber = myPageNumber * GameConfig.ShopItemsOnPage() + itemId;

                        string userId = GameContext.getCurrentPlayerName().String;

                        int shopPoints = GameContext.Preferences.getInt(userId + "_SHOP_POINTS");

                        // Purchased items have their button hidden by setPage, so no purchased
                        // check is made here. When the points fall short nothing changes, but the
                        // page is still redrawn below.
                        if (shopPoints >= getItemCost(itemNumber))
                        {
                            GameContext.soundManager.playSound("achiev_recieved", false, 8, false);

                            if (myShopPointsText != null)
                            {
                                // On the first purchase a destroy handler is added. It reads the
                                // field when the window is destroyed, so it destroys whichever
                                // tween is latest then. Later purchases destroy the current tween
                                // right away before replacing it.
                                if (myCoinsTween == null)
                                    addDestroyHandler(new HookHandler(() =>
                                    {
                                        myCoinsTween.destroy(false);
                                    }));
                                else
                                    myCoinsTween.destroy(false);

                                // Animates the shown points from the old total down to the total
                                // after this purchase.
                                myCoinsTween = new NumberTween(1, shopPoints, shopPoints - getItemCost(itemNumber), new TweenEasing(EasingFunctions.easeOut),
                                    (object value) =>
                                    {
                                        myShopPointsText.setTextAsIs(StringUtils.formatInt(TypeConvert.asInt(value)));
                                    }, false);

                                TweenManager.play(myCoinsTween);
                            }

                            shopPoints -= getItemCost(itemNumber);
                            GameContext.Preferences.setInt(userId + "_SHOP_POINTS", shopPoints);
                            // Both the remaining points and the purchased flag are keyed by player
                            // name; setPage reads the flag through
                            // RescueTeamLogicHelper.isShopItemPurchased.
                            GameContext.Preferences.setBool(userId + "_SHOP_ITEM_PURCHASED_" + itemNumber, true);

                            RescueTeamBootManager.setShopItemPurchased(itemNumber);
                            GameContext.Preferences.save(false);
                            // Increments a per-item global counter named from the item number,
                            // such as global.shop6.purchase.counter.
                            GameContext.GlobalVariables.getVariable(
                                Str.create("global.shop" + itemNumber + ".purchase.counter"))
                                .inc(1);

                            MeshAnimatorObject compass = getChildByName<MeshAnimatorObject>("compass");
                            if (compass != null)
                            {
                                if (myCompassTween == null)
                                {
                                    myCompassTween = TweenFactory.attention(compass);
                                }

                                myCompassTween.restart();
                                TweenManager.play(myCompassTween);
                            }
                        }
                        // Runs for affordable and unaffordable presses alike, redrawing tabs,
                        // costs and button states from the stored points.
                        setPage(myPageNumber);
                    }));
                }
            }

            // Shows the total before the first page is drawn.
            RescueTeamLogicHelper.setTotalCoinsText(myShopPointsText);

            setPage(0);
        }

        /// <summary>
        /// Redraws the page. The selected tab's button is hidden and its back tab shown beside it,
        /// while other tabs show their buttons. Each slot then gets its name, description, icon,
        /// cost and purchase state from its item number. Points are read once and compared with
        /// each cost.
        /// </summary>
        public void setPage(int pageNumber)
        {
            myPageNumber = pageNumber;

            for (int i = 0; i < GameConfig.ShopNumberOfTabs(); i++)
            {
                NIButtonMesh tabButton = myTabButtons[i];
                MeshAnimatorObject backTab = myBackTabs[i];

                // Only the matching tab is selected; a page number outside the tab range leaves
                // every tab unselected.
                if (i == pageNumber)
                {
                    if (tabButton != null)
                        tabButton.setActive(false);

                    if (backTab != null)
                    {
                        // The selected back tab sits 0.21 left of its tab button, however often it is selected.
                        backTab.gameObject.transform.position = TransformUtils.addX(tabButton.transform.position, -0.21f);
                        backTab.setActive(true);
                    }
                }
                else
                {
                    if (tabButton != null)
                        tabButton.setActive(true);

                    if (backTab != null)
                        backTab.setActive(false);
                }

            }

            string userId = GameContext.getCurrentPlayerName().String;

            int shopPoints = GameContext.Preferences.getInt(userId + "_SHOP_POINTS");

            for (int i = 0; i < GameConfig.ShopItemsOnPage(); i++)
            {
                int itemNumber = pageNumber * GameConfig.ShopItemsOnPage() + i;

                // Name and description are set through setText with keys built from the item
                // number, while the cost uses setTextAsIs with a plain number.
                setText("item_name" + i, "%shop_item" + itemNumber + "%");

                bool bItemPurchased = RescueTeamLogicHelper.isShopItemPurchased(itemNumber);

                //texts and images
                myShopIcons[i].setMesh(Str.create("scienceico" + itemNumber));
                // Purchased items show at full alpha, others at 0.3.
                if (bItemPurchased)
                    myShopIcons[i].myMeshAnimator.rendererHolder.setAlpha(1);
                else
                    myShopIcons[i].myMeshAnimator.rendererHolder.setAlpha(0.3f);
                myShopIcons[i].myMeshAnimator.rendererHolder.updateShader();

                setTextAsIs("item_cost" + i, getItemCost(itemNumber).ToString());

                setText("item_desc" + i, "%shop_item_desc" + itemNumber + "%");

                //button
                NIButtonMesh exploreButton = myExploreButtons[i];
                if (exploreButton != null)
                {
                    TextObjectTMP purchasedText = myPurchasedTexts[i];

                    // A purchased item shows its purchased text instead of the button.
                    if (bItemPurchased)
                    {
                        exploreButton.setActive(false);
                        if (purchasedText != null)
                            purchasedText.setActive(true);
                    }
                    else
                    {
                        exploreButton.setActive(true);
                        if (purchasedText != null)
                            purchasedText.setActive(false);

                        // When the points fall short, the button is shown but disabled and its
                        // label set to 0.6 alpha. For example, 50 points against a cost of 80
                        // disables it, while 80 against 80 enables it.
                        if (shopPoints < getItemCost(itemNumber))
                        {
                            exploreButton.setEnabled(false);
                            exploreButton.getChildByName<TextObjectTMP>("Text").setAlpha(0.6f);
                        }
                        else
                        {
                            exploreButton.setEnabled(true);
                            exploreButton.getChildByName<TextObjectTMP>("Text").setAlpha(1);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Maps item numbers 0 to 11 to their configured costs; any other number, negatives
        /// included, costs 0.
        /// </summary>
        private int getItemCost(int itemNum)
        {
            switch (itemNum)
            {
                case 0:
                    return GameConfig.ShopItemCost0();
                case 1:
                    return GameConfig.ShopItemCost1();
                case 2:
                    return GameConfig.ShopItemCost2();
                case 3:
                    return GameConfig.ShopItemCost3();
                case 4:
                    return GameConfig.ShopItemCost4();
                case 5:
                    return GameConfig.ShopItemCost5();
                case 6:
                    return GameConfig.ShopItemCost6();
                case 7:
                    return GameConfig.ShopItemCost7();
                case 8:
                    return GameConfig.ShopItemCost8();
                case 9:
                    return GameConfig.ShopItemCost9();
                case 10:
                    return GameConfig.ShopItemCost10();
                case 11:
                    return GameConfig.ShopItemCost11();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The back button goes 1.6 in from the camera's left edge.
        /// </summary>
        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }

        protected override void setLogoPosition()
        {
            //скрываем логотип если мало места
            if (CameraUtils.isCurrentAspect_4x3_OrLess())
            {
                myLogo.setActive(false);
            }
            else
            {
                // At wider aspects the logo is shown at the fixed small-logo offset from the left
                // edge.
                myLogo.setActive(true);
                RescueTeamUIHelper.setSmallLogoPosition(myLogo);
            }
        }
    }
}
