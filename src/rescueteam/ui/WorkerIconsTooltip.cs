/*
 * Shows a row of worker head icons, or one icon plus an "x" count when the count exceeds the
 * configured maximum. Icons come from a pool that growPool extends on demand and never shrinks.
 * setIconsCount only toggles them and moves the container so the row stays centered. create loads
 * the layout from a file and adds the tooltip to the current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ni.game.based;
using ni.utils.str;
using ni.game.based.messages;
using ni.ui;
using ni.manuscript;
using ni.events;
using ni.utils.messages;
using ni.game.based.text;
using ni.game.based.ui;
using UnityEngine;
using ni.camera;
using ni.animation.mesh;
using ni.game.tutorial;
using ni.game.logic;
using App.Settings;

namespace rescueteam.ui
{
    public class WorkerIconsTooltip : UIWindowBaseObject
    {
        List<MeshAnimatorObject> myIcons = new List<MeshAnimatorObject>();

        /// <summary>
        /// Each icon sits xOffset to the right of the previous one and is shifted by zOffset along
        /// z.
        /// </summary>
        static float xOffset = 0.24f;
        static float zOffset = -0.001f;

        static readonly Str strWorkerIconsTooltipPath = Str.create("Data/Windows/WorkerIconsTooltip");

        NIContainer myIconsContainer;
        TextObjectTMP myWorkersAmountText;

        /// <summary>
        /// Mesh given to icons when growPool creates them; changing it later does not affect
        /// existing icons.
        /// </summary>
        Str myDefaultMeshName = RescueTeamStrings.str_baseheadicon;

        protected override void onCreated()
        {
            myIconsContainer = getChildByName<NIContainer>("IconsContainer");
            myWorkersAmountText = getChildByName<TextObjectTMP>("WorkersAmountText");
            myWorkersAmountText.setActive(false);
        }

        /// <summary>
        /// A count of 0 or less hides the container and returns. Otherwise the pool grows to the
        /// full count, even when only one icon will be visible. Up to MaxWorkerIconsToShow, that
        /// many icons show and the container moves left by half the row width: 3 icons give x = -3
        /// * 0.24 / 2 = -0.36. Above it, one icon and the count text show, with the container at x
        /// = -0.32.
        /// </summary>
        public void setIconsCount(int iconsCount)
        {
            if (iconsCount <= 0)
            {
                myIconsContainer.setActive(false);
                return;
            }

            myIconsContainer.setActive(true);

            if (iconsCount > myIcons.Count)
            {
                growPool(iconsCount);
            }

            Vector3 pos = myIconsContainer.transform.localPosition;

            int iVisibleIcons = 1;
            if (iconsCount <= GameConfig.MaxWorkerIconsToShow())
            {
                iVisibleIcons = iconsCount;

                myWorkersAmountText.setActive(false);
                myIconsContainer.transform.localPosition = new Vector3(-iVisibleIcons * xOffset / 2, pos.y, pos.z);
            }
            else
            {
                myWorkersAmountText.setTextAsIs("x" + iconsCount);

                if (TutorialManager.isDarkenMode)
                {
                    myWorkersAmountText.darkenText();
                }

                myWorkersAmountText.setActive(true);
                myIconsContainer.transform.localPosition = new Vector3(-0.32f, pos.y, pos.z);
            }

            for (int i = 0; i < myIcons.Count; i++)
            {
                bool isVisible = i < iVisibleIcons;
                myIcons[i].setActive(isVisible);

                if (isVisible && TutorialManager.isDarkenMode)
                {
                    myIcons[i].setDarken();
                }
            }
        }

        public void setDefaultMeshName(Str meshName)
        {
            myDefaultMeshName = meshName;
        }

        /// <summary>
        /// Grows the pool so the index exists, then replaces that icon's mesh; its visibility is
        /// left to setIconsCount.
        /// </summary>
        public void setIconMesh(int index, Str meshName)
        {
            if (myIcons.Count <= index)
            {
                growPool(index + 1);
            }

            myIcons[index].setMesh(meshName);
        }

        /// <summary>
        /// Creates icons only from the current count up to size, so a smaller size does nothing;
        /// each new icon starts hidden with the default mesh.
        /// </summary>
        public void growPool(int size)
        {
            for (int i = myIcons.Count; i < size; i++)
            {
                MeshAnimatorObject icon = BaseObject.createObject<MeshAnimatorObject>(null, true);
                icon.name = "WorkerHead";
                icon.setMesh(myDefaultMeshName);
                icon.setActive(false);
                myIcons.Add(icon);
                myIconsContainer.addChild(icon, new Vector3(i * xOffset, 0, i * zOffset));
            }
        }

        

        /// <summary>
        /// Creates the tooltip as a control, loads its layout from strWorkerIconsTooltipPath and
        /// adds it to the current level.
        /// </summary>
        public static WorkerIconsTooltip create()
        {
            WorkerIconsTooltip workerIconsTooltip = GameContext.windowManager.createAsControl<WorkerIconsTooltip>("WorkerIconsTooltip");
            workerIconsTooltip.loadFromFile(strWorkerIconsTooltipPath);
            GameContext.addToCurrentLevel(workerIconsTooltip);
            return workerIconsTooltip;
        }
    }

}
