/*
 * Answers game-rule queries for the rescue team logic: star ratings from a level time, upgrade
 * levels parsed from building role names, purchased-goods counts read from change-variables
 * actions, and a random idle animation for workers. Progress flags, shown flags and the coin total
 * are read from or written to Preferences under keys built from the current player name, a fixed
 * suffix and often an index. Evidence and criminal-tag values come from live logic variables
 * instead. Both getFirstChangedVariable overloads and getPurchasedGoodsQuantity share one search:
 * the first variable of the first change-variables action, optionally filtered by name.
 */
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using Behaviours;
using System.Collections.Generic;
using ni.utils;
using ni.game.based;
using ni.game.based.text;
using App.Settings;

namespace rescueteam.logic
{
    /// <summary>
    /// Static helpers for stars, upgrade levels, shop purchases, evidence, criminal tags and coins,
    /// reading saved values under the GameContext.getCurrentPlayerName() prefix.
    /// </summary>
    public static class RescueTeamLogicHelper
    {
        /// <summary>
        /// Looks up the named feature on the descriptor and hands its change-variables actions to
        /// the list overload; a missing feature gives null.
        /// </summary>
        public static CalcVarBase getFirstChangedVariable(GameObjectDescriptor gameObjectDescriptor, Str feature, Str varName = null)
        {
            FeatureBase f = gameObjectDescriptor.getFeature(feature);
            if(f != null)
            {
                return getFirstChangedVariable(f.getActionsByType(SystemStrings.str_changeVariables), varName);
            }
            return null;
        }

        /// <summary>
        /// Thresholds are tested from the 3-star time down with strict less-than, so the first one
        /// beaten wins; e.g. with times 60, 90 and 120, a levelTime of 60 fails the first test and
        /// gets 2 stars, and 120 or more gets 0.
        /// </summary>
        public static int getLevelStarsAmount(int levelTime, LevelObject levelObject)
        {
            int ret = 0;

            if(levelTime < levelObject.getLevel3StarsTime())
            {
                ret = 3;
            }
            else if(levelTime < levelObject.getLevel2StarsTime())
            {
                ret = 2;
            }
            else if(levelTime < levelObject.getLevel1StarsTime())
            {
                ret = 1;
            }

            return ret;
        }

        /// <summary>
        /// Scans actions in order and returns the first variable of the first change-variables
        /// action whose name equals varName, or the very first variable when varName is null; null
        /// when actions is null or nothing matches.
        /// </summary>
        public static CalcVarBase getFirstChangedVariable(List<ActionBase> actions, Str varName = null)
        {
            if(actions != null)
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    if (actions[i].getType() == SystemStrings.str_changeVariables)
                    {
                        List<CalcVarBase> variables = (actions[i] as ChangeVariablesAction).getVariables();
                        for (int j = 0; j < variables.Count; j++)
                        {
                            CalcVarBase varValue = variables[j];
                            if (varName == null || varValue.getName() == varName)
                            {
                                return varValue;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the quantity from the first variable changed by the returned-to-base feature, with
        /// no name filter, converted to int; 0 when the feature, its action or a variable is
        /// missing.
        /// </summary>
        public static int getPurchasedGoodsQuantity(ActorWorkFeature actorWorkFeature)
        {
            if(actorWorkFeature != null)
            {
                FeatureBase returnedToBase = actorWorkFeature.getReturnedToBaseFeature();
                if(returnedToBase != null)
                {
                    CalcVarBase varValue = getFirstChangedVariable(returnedToBase.getActionsByType(SystemStrings.str_changeVariables));
                    if(varValue != null)
                    {
                        return TypeConvert.asInt(varValue.getValue());
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Idle animations a worker picks from in getRandomIdleSequence.
        /// </summary>
        private static Str[] myWorkerIdleSequences = new Str[] { SystemStrings.str_idle0, SystemStrings.str_idle1, Str.create("work5") };

        public static int getWorkersAmountInBuilding(GameEntity entity)
        {
            // The blackboard value is unboxed straight to int, so it must hold a boxed int; null
            // or another type throws.
            return (int)EntityUtils.getObjectFromBlackboard(entity, RescueTeamStrings.str_arrivedActorsCount);
        }

        public static int getUpgradeLevel(GameEntity entity)
        {
            GameObjectDescriptor gameObjectDescriptor = EntityUtils.getGameObjectDescriptor(entity);
            // Only entities whose role type is building have an upgrade level; anything else,
            // including a missing descriptor, counts as 0.
            if (gameObjectDescriptor != null && gameObjectDescriptor.getRoleType() == RescueTeamStrings.str_building)
            {
                return getUpgradeLevel(gameObjectDescriptor.getRole());
            }
            return 0;
        }

        /// <summary>
        /// The level is the first of 1, 2, 3 whose marker appears as a suffix "_N" or an infix
        /// "_N_" in the role name, so "depot_2" and "depot_2_left" give 2, while "depot_12" matches
        /// none and gives 0.
        /// </summary>
        public static int getUpgradeLevel(Str role)
        {
            if (role.String.EndsWith("_1") || role.String.Contains("_1_"))
            {
                return 1;
            }
            if (role.String.EndsWith("_2") || role.String.Contains("_2_"))
            {
                return 2;
            }
            if (role.String.EndsWith("_3") || role.String.Contains("_3_"))
            {
                return 3;
            }

            return 0;
        }

        public static bool isShopItemPurchased(int itemNum)
        {
            Str nameStart = GameContext.getCurrentPlayerName();
            return GameContext.Preferences.getBool(nameStart + "_SHOP_ITEM_PURCHASED_" + itemNum);
        }

        public static Str getRandomIdleSequence(GameEntity entity)
        {
            // Only workers get an idle sequence; every other role gets null.
            if(EntityUtils.getRole(entity) == SystemStrings.str_worker)
            {
                return myWorkerIdleSequences[NIMathUtils.randomNormal(0, 2)];
            }

            return null;
        }

        /// <summary>
        /// Reads the live logic variable "evidence" plus the index, e.g. index 4 reads "evidence4",
        /// whereas isEvidenceFound reads a saved flag.
        /// </summary>
        public static int getEvidenceVariableValue(int evidenceIndex)
        {
            return GameContext.logicManager.getVariableValueAsInt(Str.create("evidence" + evidenceIndex));
        }

        public static bool isEvidenceFound(string evidenceIndexString)
        {
            return GameContext.Preferences.getBool(GameContext.getCurrentPlayerName() + "_EVIDENCE_FOUND_" + evidenceIndexString, false);
        }

        public static int getCriminalTagVariableValue(int criminalTagIndex)
        {
            return GameContext.logicManager.getVariableValueAsInt(Str.create("criminalTag" + criminalTagIndex));
        }

        public static bool isCriminalTagFound(int criminalTagIndex)
        {
            return GameContext.Preferences.getBool(GameContext.getCurrentPlayerName() + "_CRIMINAL_TAG_FOUND_" + criminalTagIndex, false);
        }

        public static bool isCriminalTagWasShown(int criminalTagIndex)
        {
            return GameContext.Preferences.getBool(GameContext.getCurrentPlayerName() + "_CRIMINAL_TAG_SHOWN_" + criminalTagIndex, false);
        }

        /// <summary>
        /// Writes the flag that isCriminalTagWasShown reads; this file only ever sets it to true.
        /// </summary>
        public static void setCriminalTagShown(int criminalTagIndex)
        {
            GameContext.Preferences.setBool(GameContext.getCurrentPlayerName() + "_CRIMINAL_TAG_SHOWN_" + criminalTagIndex, true);
        }

        public static void setTotalCoinsText(TextObjectTMP textObject)
        {
            if (textObject != null)
            {
                // A null text object is skipped; otherwise the current player's saved shop points
                // are formatted into it.
                int totalCoins = GameContext.Preferences.getInt(GameContext.getCurrentPlayerName() + "_SHOP_POINTS");
                textObject.setTextAsIs(StringUtils.formatInt(totalCoins));
            }
        }
    }
}
