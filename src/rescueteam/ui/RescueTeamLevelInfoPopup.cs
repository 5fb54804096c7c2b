/*
 * Drives a hover popup for level entities, and also highlights entities tied to resources the
 * player lacks. Event handlers in onCreated record the hovered entity and ask PopupTiming to show
 * it after a delay. Other events for that entity ask it to hide. When the show fires, a repeating
 * job calls updatePopupInfo. That method resets state in clearPopup, rebuilds labels and lines in
 * updateInformation, lays out the controls and moves the popup above or below the entity. The
 * shared state is myLastEntity, myType, the label and line pools (reused by index), and two lists
 * of names that have had blue selectors added. hidePopup removes those selectors again.
 */
using System;
using System.Collections.Generic;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;

using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.ui;
using ni.ui.alignment;
using ni.ui.controls;
using ni.ui.tooltips.InfoPopups;
using ni.utils.calc;
using ni.game.based.messages;
using rescueteam.logic.actions;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using ni.utils;
using App.Settings;
using Behaviours;
using LevelEditing;
using Synchronization;
using a;
using c;
using e;

namespace rescueteam.ui {
	/// <summary>
	/// The popup's own size follows a chain of three children: a fixed topLeft margin, the content
	/// holder, and a fixed rightBottom margin. The background is then sized to match.
	/// </summary>
	public class RescueTeamLevelInfoPopup : NIContainer {

		/// <summary>
		/// Chooses what the first line shows: either the full requirement list coloured green or
		/// red per item, or only the missing amounts in red.
		/// </summary>
		public enum LevelInfoPopupType {
			RequiredResourcesAndWorkers,
			NotEnoughResourcesAndWorkers
		}

		//=================================================================================================

		private readonly List<Str> _selectedObjectsRolesList = new List<Str>();
		/// <summary>
		/// Entity names (not roles) that have had a blue selector added. It is cleared together
		/// with the role list in removeSelectorsFromNotEnoughObjects.
		/// </summary>
		private readonly List<Str> _selectedObjectsNamesList = new List<Str>();

		/// <summary>
		/// Holds the title, the lines block and the description, and is centred inside
		/// myContentHolder.
		/// </summary>
		private NIContainer myContent;

		/// <summary>
		/// Parent of myLabelsContainer and every FormattedLine, so labels and lines are laid out as
		/// one block.
		/// </summary>
		private NIContainer myLinesContainer;
		/// <summary>
		/// Column of line labels; each line is positioned against it or against the previous line.
		/// </summary>
		private NIContainer myLabelsContainer;
		private NITextContainer myTitleHolder;
		private NITextContainer myDescriptorHolder;

		/// <summary>
		/// Middle link of the size chain between the topLeft and rightBottom margins.
		/// </summary>
		private NIContainer myContentHolder;

		/// <summary>
		/// Pool indexed by line number. getLine grows it one entry at a time and nothing shrinks
		/// it; every line is cleared at the start of each updatePopupInfo.
		/// </summary>
		private readonly List<FormattedLine> myLines = new List<FormattedLine>();
		/// <summary>
		/// Pool of labels that parallels myLines at the same indexes; labels past the used count
		/// are blanked at the end of updateInformation.
		/// </summary>
		private readonly List<NITextContainer> myLabels = new List<NITextContainer>();

		/// <summary>
		/// The pending one-shot refresh from requeueUpdate; at most one exists, because
		/// requeueUpdate cancels the previous one first.
		/// </summary>
		private ScheduledJob myFunctionJobTryUpdate;

		/// <summary>
		/// Localization key for the word placed after production cooldown times.
		/// </summary>
		private static readonly Str str_timeWordLocale = Str.create("%seconds%");

		/// <summary>
		/// Fixed 0.32 by 0.28 margin placed before the content; rightBottom is its counterpart
		/// after the content.
		/// </summary>
		private NIContainer topLeft;
		/// <summary>
		/// Fixed 1.44 by 0.72 box placed inside myContentHolder beside myContent.
		/// </summary>
		private NIContainer contentMinSize;
		private NIContainer rightBottom;

		/// <summary>
		/// Role highlighted when a switch variable "toolshop.&lt;resource&gt;" is on for a missing
		/// resource.
		/// </summary>
		private static readonly Str str_toolshop1 = Str.create("toolshop1");

		//=================================================================================================

		public class LineItem : IComparable<LineItem> {
			/// <summary>
			/// Icon key; addToLine passes it through LogicHelper.getIconName, and sortLineItem
			/// looks it up in the resources order.
			/// </summary>
			private readonly Str icon;
			private readonly string value;
			private readonly Str fontColour;

			/// <summary>
			/// Items whose icon is not in the resources order keep int.MaxValue, so they sort after
			/// the ordered ones. List.Sort does not keep their relative order.
			/// </summary>
			public int positionInLine = int.MaxValue;

			public LineItem(Str iconName, string value, Str fontColour) {
				this.icon = iconName;
				this.value = value;
				this.fontColour = fontColour;
			}

			public Str getIcon() {
				return icon;
			}

			public string getValue() {
				return value;
			}

			public Str getFontColor() {
				return fontColour;
			}

			/// <summary>
			/// Ascending by positionInLine. For example, an item at position 2 compared with one
			/// left at int.MaxValue returns -1.
			/// </summary>
			public int CompareTo(LineItem other) {
				if (positionInLine > other.positionInLine) return 1;
				if (positionInLine < other.positionInLine) return -1;
				return 0;
			}
		}

		//=================================================================================================

		protected GameEntity myLastEntity;
		/// <summary>
		/// The explicit position given to showPopup. The default zero vector means "use the
		/// entity's transform" in getLastEntityPosition.
		/// </summary>
		private Vector3 myLastEntityPosition = new Vector3();
		protected TextObjectTMP myDescriptionTextObject;
		/// <summary>
		/// Reset to empty by clearPopup on every refresh, then filled by updateInformation only
		/// when the entity has an actor-work feature.
		/// </summary>
		protected string myDescription;
		/// <summary>
		/// Background mesh, stretched to the popup's size by the tail layout in createControls.
		/// </summary>
		protected Multiline myMultilineBack;

		//=================================================================================================

		private static readonly Str str_TitleTextStyle = Str.create("BrushtypeSemiboldBoldYellow31_OutlineDarkRed");

		/// <summary>
		/// Colour for amounts the player has, and for resources an entity provides; str_Red marks
		/// shortfalls.
		/// </summary>
		private static readonly Str str_Green = Str.create("BrushtypeSemiboldNormalGreen32_OutlineDarkBrown");
		private static readonly Str str_Red = Str.create("BrushtypeSemiboldNormalRed32_OutlineRed");

		/// <summary>
		/// Used for the description text, and also passed as the style of production amount text in
		/// fillLineProductionInfo.
		/// </summary>
		private static readonly Str str_DescriptionStyle = Str.create("BrushtypeSemiboldBoldBrown27");
		private static readonly NITextAlignmentOptions descriptionTextAlignment = NITextAlignmentOptions.Center;

		private static readonly Str str_LabelStyle = Str.create("BrushtypeSemiboldBoldDarkBlue27");

		//=================================================================================================

		// обновление информации в попапе по таймеру
		private ScheduledJob myUpdateInfoPopupJob = null;

		/// <summary>
		/// Gate checked first in showPopup. It is written by the level-load handler (false in
		/// editor mode), by the pause toggle, and by the tutorial variable listener; the last
		/// writer wins.
		/// </summary>
		private bool myIsShowEnabled = false;
		/// <summary>
		/// Gate for the hover and hide handlers: true only after a level loads outside editor mode,
		/// false after unload.
		/// </summary>
		private bool myListenEvents = false;
		/// <summary>
		/// Read by updateInformation. Hover resets it to the required view; setPopupType and
		/// clearPopup switch it based on current resources and workers.
		/// </summary>
		public LevelInfoPopupType myType = LevelInfoPopupType.RequiredResourcesAndWorkers;
		/// <summary>
		/// Owns the show and hide delays. It must exist before any handler calls cleanUp or
		/// hidePopup, which is why it is created here in onCreated.
		/// </summary>
		private PopupTiming myPopupTiming;

		/// <summary>
		/// Registers every event handler and the tutorial listener, creates PopupTiming, and builds
		/// the controls after base.onCreated.
		/// </summary>
		protected override void onCreated() {
			listenEvents<LevelLoadedEvent>(
					delegate(LevelLoadedEvent evt) {
						// A new level hides any popup left from the previous one, and enables
						// showing and listening only outside editor mode.
						enablePopup(!GameContext.isEditorMode());
						cleanUp();
						myListenEvents = !GameContext.isEditorMode();
					}
			);

			listenEvents<LevelUnLoadedEvent>(
					delegate(LevelUnLoadedEvent evt) {
						// After unload the hover and hide handlers stop reacting until the next
						// level load.
						cleanUp();
						myListenEvents = false;
					}
			);

			listenEvents<EntityHoverEnterEvent>(
					delegate(EntityHoverEnterEvent evt) {
						// Reacts only to entities that have an interaction component not named
						// spot, are not marked in the work queue and are not under construction.
						if (myListenEvents && evt.entity != null) {
							InteractionComponent interactionComponent = evt.entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
							if (interactionComponent != null && interactionComponent.getName() != SystemStrings.str_spot &&
							    !UnitWorkQueue.isEntityMarked(evt.entity) &&
							    !EntityUtils.isUnderConstruction(evt.entity)) {
								// попап показывается только если уже все сделано, с какими ресурсами обьет будет взаимодействовать
								myType = LevelInfoPopupType.RequiredResourcesAndWorkers;
								// The type is reset on every hover, so a missing-only view set by
								// a click does not carry over to the next entity.
								showPopup(evt.entity);
							}
						}
					}
			);

			listenEvents<CheckMarkEvent>(
					delegate(CheckMarkEvent evt) {
						// Hides immediately, bypassing the hide timeout, when a check mark targets
						// the shown entity.
						if (myListenEvents && myLastEntity == evt.targetEntity.getEntity()) {
							hidePopup(true);
						}
					}
			);

			listenEvents<EntityHoverLeaveEvent>(
					delegate(EntityHoverLeaveEvent evt) {
						// This is a non-forced hide, so PopupTiming may apply its hide timeout.
						if (myListenEvents && evt.entity != null && myLastEntity == evt.entity.getEntity()) {
							hidePopup();
						}
					}
			);

			listenEvents<EntityBindActionEvent>(
					delegate(EntityBindActionEvent evt) {
						// Forces a hide when an action is unbound (myIsBind false) from the shown
						// entity.
						if (myListenEvents && !evt.myIsBind && myLastEntity == evt.myEntity.getEntity()) {
							hidePopup(true);
						}
					}
			);

			listenEvents<EntityHoverEvent>(
					delegate(EntityHoverEvent evt) {
						// Any EntityHoverEvent whose target is the shown entity forces an
						// immediate hide.
						if (myListenEvents && myLastEntity == evt.target) {
							hidePopup(true);
						}
					}
			);

			listenEvents<EntityShowHideEvent>(
					delegate(EntityShowHideEvent evt) {
						// Hides at once when the shown entity's visibility changes.
						if (myListenEvents && myLastEntity == evt.myEntity.getEntity()) {
							hidePopup(true);
						}
					}
			);

			listenEvents<PopupToggleEvent>(
					delegate(PopupToggleEvent evt) {
						// While paused, showing is disabled and the popup is force-hidden.
						// Unpausing only re-enables showing; nothing appears until the next hover.
						enablePopup(!AppBootstrap.isGamePaused());
						if (AppBootstrap.isGamePaused()) {
							hidePopup(true);
						}
					}
			);

			listenEvents<EntityClickEvent>(
					delegate(EntityClickEvent evt) {
						// A click on a marked entity hides the popup even when myListenEvents is
						// false.
						if (UnitWorkQueue.isEntityMarked(evt.myEntity))
							hidePopup();
						else {
							// Clicking the shown entity re-evaluates the type, switching to the
							// missing-only view when resources or workers are short. A refresh is
							// queued either way.
							if (myListenEvents && myLastEntity == evt.myEntity.getEntity()) {
								setPopupType();
							}
							requeueUpdate();
						}
					}
			);

			// Ties showing to the tutorial variable: 1 disables the popup, 0 or below enables it.
			// This overrides values set by enablePopup.
			CalcVarBase tutorialVar = GameContext.logicManager.getVariable(SystemStrings.str_IsTutorialActive);
			ulong tutorialVarListenerId = tutorialVar.addValueListener(
					delegate (CalcVarBase calcVar, object oldValue, object newValue) {
						myIsShowEnabled = TypeConvert.asFloat(newValue) <= 0;
					}
			);

			// On destroy the listener is removed by its id so the variable no longer calls into
			// this popup.
			addDestroyHandler(
					delegate {
						tutorialVar.removeValueListener(tutorialVarListenerId);
						cleanUp();
					}
			);

			// The show and hide timeouts are read from GameConfig once here, so later config
			// changes do not reach PopupTiming.
			myPopupTiming = new PopupTiming(this, levelInfoPopupShowTimeout, levelInfoPopupHideTimeout, 0.1f);

			base.onCreated();

			setCalcVars(null);

			createControls();
		}

		/// <summary>
		/// Builds the background, the margin and content containers, the title and description
		/// texts, and the layout delegates that stack labels and lines.
		/// </summary>
		private void createControls() {
			drawGizmos(Color.magenta);

			myMultilineBack = createObject<Multiline>();
			myMultilineBack.name = "myMultilineBack";
			myMultilineBack.setTexture(Str.create("Textures/ui/level/messagebarbg2"));
			myMultilineBack.size_x = 3;
			myMultilineBack.size_y = 3;
			// The slice and UV arrays all have four entries each and are set before buildMesh,
			// which builds the mesh from them.
			myMultilineBack.myWidths = new float[] { 0, 0.69f, 0, 0.69f };
			myMultilineBack.myHeights = new float[] { 0, 0.6f, 0, 0.6f };
			myMultilineBack.myUVX = new[] { 0f, 0.5f, 0.5f, 1f };
			myMultilineBack.myUVY = new[] { 0f, 3f / 7, 4f / 7, 1f };
			myMultilineBack.buildMesh();
			myMultilineBack.applyModifications();
			addChild(myMultilineBack, Vector3.zero, true);

			// topLeft and rightBottom get fixed sizes. myContentHolder sits between them in the
			// chain set up at the end of this method.
			topLeft = createObject<NIContainer>();
			topLeft.name = "topLeft";
			topLeft.setControlWidth(0.32f);
			topLeft.setControlHeight(0.28f);
			topLeft.drawGizmos(Color.black);
			addChild(topLeft, new Vector3());

			myContentHolder = createObject<NIContainer>();
			myContentHolder.name = "myContentHolder";
			myContentHolder.drawGizmos(Color.black);
			addChild(myContentHolder, new Vector3());

			rightBottom = createObject<NIContainer>();
			rightBottom.name = "rightBottom";
			rightBottom.setControlWidth(0.32f);
			rightBottom.setControlHeight(0.28f);
			rightBottom.drawGizmos(Color.black);
			addChild(rightBottom, new Vector3());

			contentMinSize = createObject<NIContainer>();
			contentMinSize.name = "contentMinSize";
			contentMinSize.setControlWidth(1.44f);
			contentMinSize.setControlHeight(0.72f);
			contentMinSize.drawGizmos(Color.cyan);
			myContentHolder.addChild(contentMinSize, new Vector3());

			myContent = createObject<NIContainer>();
			myContent.name = "myContent";
			myContent.drawGizmos(Color.yellow);
			myContentHolder.addChild(myContent, new Vector3());

			// The title stays empty until updatePopupInfo sets the entity's localized name.
			myTitleHolder = createObject<NITextContainer>();
			myTitleHolder.name = "myTitleHolder";
			myTitleHolder.HeightStep = 0.36f;
			myTitleHolder.drawGizmos(Color.magenta);
			TextObjectTMP myTitleText = myTitleHolder.Text;
			myTitleText.setFontStyle(str_TitleTextStyle);
			myTitleText.setTextAsIs("");
			myTitleText.drawGizmos(Color.red);
			myTitleHolder.initSize();

			// The description is centred and also starts empty.
			myDescriptorHolder = createObject<NITextContainer>();
			myDescriptorHolder.name = "myDescriptorHolder";
			myDescriptorHolder.HeightStep = 0.36f;
			TextObjectTMP myDescriptorTextObject = myDescriptorHolder.Text;
			myDescriptorTextObject.setAlignment(descriptionTextAlignment);
			myDescriptorTextObject.setFontStyle(str_DescriptionStyle);
			myDescriptorTextObject.setTextAsIs("");
			myDescriptorTextObject.drawGizmos(Color.green);
			myDescriptorHolder.initSize();

			// Title and description are added here; the lines block is added after its layouts are
			// set up.
			myContent.addChild(myTitleHolder, new Vector3());
			myContent.addChild(myDescriptorHolder, new Vector3());

			myLinesContainer = createObject<NIContainer>();
			myLinesContainer.name = "myLinesContainer";
			myLinesContainer.drawGizmos(Color.blue);

			myLabelsContainer = createObject<NIContainer>();
			myLabelsContainer.name = "myLabelsContainer";
			myLabelsContainer.drawGizmos(Color.black);

			myContentHolder.addLayout(new CC(myContent, myContentHolder, Anchor.CENTER));

			// Title, lines block and description are stacked: the lines are placed relative to the
			// title, and the description relative to the lines.
			myContent.addLayout(new CT(myTitleHolder, myContent));
			myContent.addLayout(new CB(myLinesContainer, myTitleHolder));
			myContent.addLayout(new CB(myDescriptorHolder, myLinesContainer));

			// The delegate reads myLabels each time layout runs, so labels added later by getLabel
			// are placed too. The first label is placed against the container, and each later one
			// against its predecessor.
			myLabelsContainer.addLayout(
					new LayoutDelegate(delegate {
						for (int i = 0; i < myLabels.Count; i++) {
							if (i > 0) {
								Anchor.rb(myLabels[i].getAlignmentHolder(), myLabels[i - 1].getAlignmentHolder(), 0, 0, Anchor.TOP_RIGHT);
							} else {
								Anchor.lt(myLabels[i].getAlignmentHolder(), myLabelsContainer.getAlignmentHolder(), 0, 0, Anchor.TOP_LEFT);
							}
						}
					})
			);

			myLinesContainer.addLayout(
					new LayoutDelegate(delegate {
						for (int i = 0; i < myLines.Count; i++) {
							if (i > 0) {
								Anchor.lb(myLines[i].getAlignmentHolder(), myLines[i - 1].getAlignmentHolder(), 0, 0, Anchor.TOP_LEFT);
							} else {
								Anchor.rt(myLines[i].getAlignmentHolder(), myLabelsContainer.getAlignmentHolder(), 0, 0, Anchor.TOP_LEFT);
							}
						}
					})
			);

			// The labels container is nested in the lines container, so both move with the lines
			// block.
			myLinesContainer.addChild(myLabelsContainer, new Vector3());
			myContent.addChild(myLinesContainer, new Vector3());

			// The size chain starts at this control: topLeft is placed against it, the holder
			// against topLeft, and rightBottom against the holder.
			addLayout(new LT(topLeft, this));
			addLayout(new RB(myContentHolder, topLeft));
			addLayout(new RB(rightBottom, myContentHolder));

			// The background is kept the same size as the whole popup, margins included.
			addTailLayout(new SameSizeAs(myMultilineBack, this));
		}

		/// <summary>
		/// Returns the pooled line or creates one. Callers request label and line at the same
		/// index, counting up from 0, so a miss always has index equal to myLines.Count.
		/// </summary>
		private FormattedLine getLine(int index) {
			if (index < myLines.Count) {
				return myLines[index];
			}

			FormattedLine line = createObject<FormattedLine>();
			// The name uses the count before the add, so the new line at index n is named "line" +
			// n.
			line.name = "line" + myLines.Count;
			line.drawGizmos(Color.green);
			line.setCalcVars(myLinesContainer);

			myLinesContainer.addChild(line, new Vector3());

			myLines.Add(line);

			return line;
		}

		/// <summary>
		/// Same pooling as getLine, but creates labels with the label font style and an empty text.
		/// </summary>
		private NITextContainer getLabel(int index) {
			if (index < myLabels.Count) {
				return myLabels[index];
			}

			NITextContainer label = createObject<NITextContainer>();
			label.name = "label" + myLabels.Count;
			label.drawGizmos(Color.green);
			label.HeightStep = 0.36f;
			label.setCalcVars(myLabelsContainer);

			TextObjectTMP textObject = label.Text;
			textObject.setFontStyle(str_LabelStyle);
			textObject.setTextAsIs("");
			label.initSize();
			label.applyAlignment();

			myLabelsContainer.addChild(label, new Vector3());

			myLabels.Add(label);

			return label;
		}

		/// <summary>
		/// Read at each access. The hide and show timeouts are only read in onCreated, the update
		/// time at each show, and offsetY at each refresh.
		/// </summary>
		protected int levelInfoPopupHideTimeout {
			get { return GameConfig.LevelInfoPopupHideTimeout(); }
		}

		protected int levelInfoPopupShowTimeout {
			get { return GameConfig.LevelInfoPopupShowTimeout(); }
		}

		protected int levelInfoPopupUpdateTime {
			get { return GameConfig.LevelInfoPopupUpdateTime(); }
		}

		protected float levelInfoPopupOffsetY {
			get { return (float)GameConfig.LevelInfoPopupOffsetY(); }
		}

		/// <summary>
		/// Debounces refresh requests: any pending one-shot job is cancelled before a new one is
		/// scheduled with a delay of 100.
		/// </summary>
		public void requeueUpdate() {
			if (myFunctionJobTryUpdate != null) {
				GameContext.jobScheduler.cancel(myFunctionJobTryUpdate);
				myFunctionJobTryUpdate = null;
			}
			// If LockUpdates is true, the return skips the cancel below, so the job and the field
			// stay in place. Otherwise the job cancels itself after one run, whether or not the
			// popup was active.
			myFunctionJobTryUpdate = GameContext.jobScheduler.schedule(100, delegate {
				if (isActive()) {
					if (myPopupTiming.LockUpdates)
						return;

					updatePopupInfo();
				}
				GameContext.jobScheduler.cancel(myFunctionJobTryUpdate);
				myFunctionJobTryUpdate = null;
			}, "123", true, 0);
		}

		/// <summary>
		/// Does nothing when there is no entity. Otherwise it clears the lines, rebuilds the
		/// content, sets title and description, lays out, then positions the popup relative to the
		/// entity.
		/// </summary>
		private void updatePopupInfo() {
			if (clearPopup()) {
				return;
			}

			for (int i = 0; i < myLines.Count; i++) {
				myLines[i].clear();
			}

			updateInformation();

			myTitleHolder.Text.setText(EntityUtils.getLocalizedName(myLastEntity));
			myTitleHolder.applyAlignment();

			// Guarantees that setText gets a non-null string even if a feature returned null.
			if (string.IsNullOrEmpty(myDescription)) {
				myDescription = string.Empty;
			}

			myDescriptorHolder.Text.setText(myDescription);
			myDescriptorHolder.applyAlignment();

			// Layout has to run first, because the placement below reads the popup's new height
			// and width.
			layout();

			// An explicit position from showPopup wins; otherwise the entity's own transform
			// position is used.
			Vector3 lastEntityPosition = getLastEntityPosition();

			TransformDataComponent2 entityViewComponent = myLastEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			if (entityViewComponent != null) {
				// Half of the entity's bounding-box height, used to clear the entity from above or
				// below.
				float objectHalfHeight = entityViewComponent.getBaseObject().calculateFrameAABB().extents.y;
				float y;
				// The popup goes below when less than 0.4 is left between the entity's top and the
				// camera's max Y. Example: entity y 2, half height 1, max Y 3.2 gives 0.2, so y =
				// 2 - 1 - offset; otherwise y = 2 + popup height + 1 + offset.
				if ((CameraUtils.getMaxY() - (lastEntityPosition.y + objectHalfHeight)) < 0.4f) {
					y = lastEntityPosition.y - objectHalfHeight - levelInfoPopupOffsetY;
				} else {
					y = lastEntityPosition.y + getControlHeight() + objectHalfHeight + levelInfoPopupOffsetY;
				}

				// The centre is clamped to the visible area, as clampX bounds a centre, then X is
				// shifted left by half the popup width so the popup is centred on the entity.
				transform.position = new Vector3(
						clampX(lastEntityPosition.x) - getAlignmentHolder().getWidthCalcVar().asFloat() / 2, 
						clampY(y),
						transform.position.z
				);

				// Without a TransformDataComponent2 on the entity, none of this runs and the popup
				// keeps its previous position.
				TransformDataComponent.setPosition(transform.localPosition);
			}

		}

		/// <summary>
		/// Returns true when the entity lacks the cleanup component or the actor-work feature.
		/// Otherwise every cost must be covered by the player's variable, and every non-empty role
		/// must have enough available workers.
		/// </summary>
		protected bool isEnoughResourcesAndWorkersToWorkWithMyLastEntity() {
			bool isNoEnoughResources = false;
			bool isNoEnoughMen = false;

			ActionCleanupComponent UnitWorkComponent = myLastEntity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			if (UnitWorkComponent != null) {
				ActorWorkFeature actorWorkFeature = (ActorWorkFeature)UnitWorkComponent.myDescriptor.getFeature(SystemStrings.str_actorWork);
				if (actorWorkFeature != null) {
					List<CalcVarBase> costList = actorWorkFeature.getCost();
					for (int i = 0; i < costList.Count; i++) {
						// The player's current value is looked up by the cost variable's name. For
						// example, a need of 10 against 7 held marks resources as short.
						if (TypeConvert.asFloat(GameContext.logicManager.getVariable(costList[i].getName()).getValue()) < TypeConvert.asFloat(costList[i].getValue())) {
							isNoEnoughResources = true;
							break;
						}
					}

					List<Str> actorRoles = actorWorkFeature.getActorRoles();
					for (int i = 0; i < actorRoles.Count; i++) {
						if (Str.isNullOrEmpty(actorRoles[i])) {
							continue;
						}
						// In locked-workers mode availability is total minus locked: 3 total with
						// 1 locked against a need of 3 is short. In the other mode the free count
						// is used.
						if (GameContext.IsLockedWorkersMode()) {
							if ((UnitWorkQueue.getTotalWorkersCount(actorRoles[i]) -
								UnitWorkQueue.getWorkersLockedCount(actorRoles[i])) <
								actorWorkFeature.getWorkersAmount(actorRoles[i])) {
								isNoEnoughMen = true;
								break;
							}
						} else {
							if (UnitWorkQueue.getFreeWorkersCount(actorRoles[i]) <
								actorWorkFeature.getWorkersAmount(actorRoles[i])) {
								isNoEnoughMen = true;
								break;
							}
						}
					}
				}
			}

			return !isNoEnoughResources && !isNoEnoughMen;
		}

		/// <summary>
		/// Switches the view in both directions from current resources and workers; it is called on
		/// a click on the shown entity.
		/// </summary>
		public void setPopupType() {
			if (isEnoughResourcesAndWorkersToWorkWithMyLastEntity()) {
				myType = LevelInfoPopupType.RequiredResourcesAndWorkers;
			} else {
				myType = LevelInfoPopupType.NotEnoughResourcesAndWorkers;
			}
		}

		/// <summary>
		/// Clears every selector added while the required view was built, then empties both lists
		/// so the next build can add them again.
		/// </summary>
		private void removeSelectorsFromNotEnoughObjects() {
			for (int i = 0; i < _selectedObjectsRolesList.Count; i++) {
				SetSelectorByObjName.removeSelectorsFromEntitiesWithRole(_selectedObjectsRolesList[i]);
			}
			_selectedObjectsRolesList.Clear();
			for (int i = 0; i < _selectedObjectsNamesList.Count; i++) {
				SetSelectorByObjName.removeSelectorsFromEntitiesWithName(_selectedObjectsNamesList[i]);
			}
			_selectedObjectsNamesList.Clear();
		}

		/// <summary>
		/// Fills labels and lines from index 0 upward, sets myDescription, and blanks any labels
		/// left over from a longer earlier build. Without a cleanup component only the blanking
		/// runs.
		/// </summary>
		private void updateInformation() {
			int lineNumber = 0;

			ActionCleanupComponent state = myLastEntity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			if (state != null) {
				ActorWorkFeature actorWorkFeature = state.myDescriptor.getFeature(SystemStrings.str_actorWork) as ActorWorkFeature;

				// The returned-to-base feature comes from the descriptor, or from the actor-work
				// feature when the descriptor has none.
				FeatureBase returnedToBaseFeature = state.myDescriptor.getFeature(SystemStrings.str_returnedToBase);
				if (returnedToBaseFeature == null && actorWorkFeature != null) {
					returnedToBaseFeature = actorWorkFeature.getReturnedToBaseFeature();
				}
				List<CalcVarBase> costList = null;
				if (actorWorkFeature != null)
					costList = actorWorkFeature.getCost();
				// When actor work has no cost, the buy-object cost is used, but only if that
				// feature asks to show it in this popup.
				if (costList == null || costList.Count == 0) {
					BuyObjectFeature buyObjectFeature = state.myDescriptor.getFeature(SystemStrings.str_buyObject) as BuyObjectFeature;
					if (buyObjectFeature != null && buyObjectFeature.showCostInInfoPopup) {
						costList = buyObjectFeature.getCost();
					}
				}

				// The missing-only view is a single line. getNotEnoughResourcesList returns
				// deficits, so amounts are what is lacking, not the full price.
				if (myType == LevelInfoPopupType.NotEnoughResourcesAndWorkers) {
					NITextContainer labelContainer = getLabel(lineNumber);
					labelContainer.Text.setText("%resources_not_enought%");
					labelContainer.applyAlignment();

					FormattedLine line = getLine(lineNumber);
					addMissingCostInfoToLine(getNotEnoughResourcesList(costList), line);
					if (actorWorkFeature != null) {
						addMissingActorsInfoToLine(actorWorkFeature, line);
					}
					lineNumber++;

					// The missing-only view removes the highlights that the required view added.
					removeSelectorsFromNotEnoughObjects();
				} else if (myType == LevelInfoPopupType.RequiredResourcesAndWorkers) {
					// For each missing resource that is not a main resource, blue selectors go on
					// related entities. For "wood" these are the roles wood, woodBlocker and
					// woodMaroder, the entity named woodmen0, and toolshop1 if the switch
					// toolshop.wood is on.
					if (costList != null && costList.Count > 0) {
						List<CalcVarBase> notEnoughResources = getNotEnoughResourcesList(costList);
						if (notEnoughResources.Count > 0) {
							List<Str> mainResourcesNames = LogicHelper.getMainResourcesNames();

							for (int i = 0; i < notEnoughResources.Count; i++) {
								CalcVarBase notEnoughResourceVariable = notEnoughResources[i];
								// Main resources are skipped, so they are never highlighted.
								if (mainResourcesNames.Contains(notEnoughResourceVariable.getName())) {
									continue;
								}

								// The lists act as a set, so repeated refreshes while shown do not
								// add the same selector twice.
								Str filterName = notEnoughResourceVariable.getName();
								if (_selectedObjectsRolesList.Contains(filterName) == false) {
									SetSelectorByObjName.addSelectorsToEntitiesWithRole(filterName, SetSelectorByObjName.str_BlueSelector);
									_selectedObjectsRolesList.Add(filterName);
								}
								filterName = Str.create(notEnoughResourceVariable.getName() + "Blocker");
								if (_selectedObjectsRolesList.Contains(filterName) == false) {
									SetSelectorByObjName.addSelectorsToEntitiesWithRole(filterName, SetSelectorByObjName.str_BlueSelector);
									_selectedObjectsRolesList.Add(filterName);
								}
								if (LogicHelper.checkSwitchVar(Str.create("toolshop." + notEnoughResourceVariable.getName().String))) {
									if (_selectedObjectsRolesList.Contains(str_toolshop1) == false) {
										SetSelectorByObjName.addSelectorsToEntitiesWithRole(str_toolshop1, SetSelectorByObjName.str_BlueSelector);
										_selectedObjectsRolesList.Add(str_toolshop1);
									}
								}

								filterName = Str.create(notEnoughResourceVariable.getName() + "men0");
								if (_selectedObjectsNamesList.Contains(filterName) == false) {
									SetSelectorByObjName.addSelectorsToEntitiesWithName(filterName, SetSelectorByObjName.str_BlueSelector);
									_selectedObjectsNamesList.Add(filterName);
								}
								filterName = Str.create(notEnoughResourceVariable.getName() + "Maroder");
								if (_selectedObjectsRolesList.Contains(filterName) == false) {
									SetSelectorByObjName.addSelectorsToEntitiesWithRole(filterName, SetSelectorByObjName.str_BlueSelector);
									_selectedObjectsRolesList.Add(filterName);
								}
							}
						}
					}

					// The required line is built only when there is a cost or at least one actor
					// role.
					if ((costList != null && costList.Count > 0) ||
						(actorWorkFeature != null && actorWorkFeature.getActorRoles().Count > 0)) {
						NITextContainer labelContainer = getLabel(lineNumber);
						labelContainer.Text.setText("%resources_required%");
						labelContainer.applyAlignment();

						List<LineItem> lineItemList = new List<LineItem>();

						FormattedLine line = getLine(lineNumber);

						if (costList != null && costList.Count > 0) {
							addCostItems(costList, lineItemList);
						}
						if (actorWorkFeature != null && actorWorkFeature.getActorRoles().Count > 0) {
							List<Str> actorRoles = actorWorkFeature.getActorRoles();
							for (int i = 0; i < actorRoles.Count; i++) {
								Str actorRole = actorWorkFeature.getActorRoles()[i];
								// For a role with no workers at all, the entity named by the role
								// is highlighted, if its mesh animator is active and its role is
								// not already selected.
								if (UnitWorkQueue.getTotalWorkersCount(actorRole) < 1) {
									GameEntity entity = EntityRegistry.findByName(actorRole);
									if (entity != null && entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId).getMeshAnimator().isActive() &&
										_selectedObjectsRolesList.Contains(EntityUtils.getRole(entity)) == false) {
										ObjectSelector.addObjectSelector(SetSelectorByObjName.str_SetSelectorByObjName,
											entity, SetSelectorByObjName.str_BlueSelector);
										_selectedObjectsRolesList.Add(EntityUtils.getRole(entity));
									}
								}
							}

							addActorItems(actorWorkFeature, lineItemList);
						}

						// Items are sorted by the game's resources order before they are written
						// to the line.
						addToLine(line, lineItemList);

						lineNumber++;
					}
				} else {
					removeSelectorsFromNotEnoughObjects();
				}

				// A descriptionText value in the entity's WorkState takes priority over the
				// feature's own description.
				if (actorWorkFeature != null) {
					WorkState workState = myLastEntity.getComponent<WorkState>(WorkState.TypeId);
					if (workState != null &&
					    workState.values.get(SystemStrings.str_descriptionText) != null) {
						myDescription = ((Str)workState.values.get(SystemStrings.str_descriptionText)).String;
					}
					else {
						myDescription = actorWorkFeature.getDescription();
					}	
				}

				// Lines for provided resources, production and post-work production appear only in
				// the required view.
				if (myType == LevelInfoPopupType.RequiredResourcesAndWorkers) {
					if (returnedToBaseFeature != null) {
						ActionBase changeVarsAction = returnedToBaseFeature.getActionByType(SystemStrings.str_changeVariables);
						if (changeVarsAction != null) {
							List<CalcVarBase> notEnoughResources = ((ChangeVariablesAction)changeVarsAction).myVariables;
							if (notEnoughResources.Count > 0) {
								NITextContainer labelContainer = getLabel(lineNumber);

								if (string.IsNullOrEmpty(returnedToBaseFeature.getPresentationName()) == false)
									labelContainer.Text.setText(returnedToBaseFeature.getPresentationName());
								else 
									labelContainer.Text.setText("%RESOURCES_PROVIDES%");

								labelContainer.applyAlignment();

								FormattedLine line = getLine(lineNumber);

								for (int i = 0; i < notEnoughResources.Count; i++) {
									CalcVarBase resource = notEnoughResources[i];

									line.addIcon(resource);
									float amount = TypeConvert.asFloat(resource.getValue());
									line.addText(amount.ToString(), str_Green);
								}

								lineNumber++;
							}
						}
					}

					if (state.myDescriptor.getFeature(SystemStrings.str_itemProduction) != null ||
						state.myDescriptor.getFeature(SystemStrings.str_autoproduction) != null) {
						if (fillLineProductionInfo(lineNumber, state.myDescriptor, "%RESOURCES_PROVIDES%")) {
							lineNumber++;
						}
					}

					if (actorWorkFeature != null) {
						ChangeMeshAnimator changeMeshAnimator = actorWorkFeature.getActionBeforeWorkTargetByType(SystemStrings.str_changeMeshAnimator) as ChangeMeshAnimator;
						if (changeMeshAnimator != null) {
							// Builds the after-work descriptor key as "<descriptor>#<sequence>",
							// plus "$<objName>" when set. For example "hut", "s2" and "x" give
							// "hut#s2$x".
							string descriptorName = state.myDescriptor.getName().String + "#" + changeMeshAnimator.getSequence();
							if (!string.IsNullOrEmpty(state.myDescriptor.getObjName())) {
								descriptorName += "$" + state.myDescriptor.getObjName();
							}
							GameObjectDescriptor afterProductionGameObjectDescriptor = GameContext.entityManager.getGameObjectDescriptor(Str.create(descriptorName));
							if (afterProductionGameObjectDescriptor != null && fillLineProductionInfo(lineNumber, afterProductionGameObjectDescriptor, "%WILL_PROVIDE%")) {
								lineNumber++;
							}
						}
					}
				}
			}

			// Labels from lineNumber onward get empty text. Their lines were already cleared at
			// the start of updatePopupInfo.
			for (int i = lineNumber; i < myLabels.Count; i++) {
				NITextContainer label = myLabels[i];
				label.Text.setText(string.Empty);
				label.applyAlignment();
			}
		}

		/// <summary>
		/// Shows only positive shortfalls, as need minus available. For example, a need of 2 with 0
		/// free writes a red 2; a surplus writes nothing.
		/// </summary>
		private static void addMissingActorsInfoToLine(ActorWorkFeature actorWorkFeature, FormattedLine line) {
			List<Str> actorRoles = actorWorkFeature.getActorRoles();
			for (int i = 0; i < actorRoles.Count; i++) {
				Str actorRole = actorWorkFeature.getActorRoles()[i];
				int needAmount = actorWorkFeature.getWorkersAmount(actorRole);
				int missingAmount;
				if (GameContext.IsLockedWorkersMode()) {
					// Uses the same availability rule as
					// isEnoughResourcesAndWorkersToWorkWithMyLastEntity, so the two agree on which
					// roles are short.
					missingAmount = needAmount - (UnitWorkQueue.getTotalWorkersCount(actorRoles[i]) - UnitWorkQueue.getWorkersLockedCount(actorRoles[i]));
				} else {
					missingAmount = needAmount - UnitWorkQueue.getFreeWorkersCount(actorRole);
				}
				if (missingAmount > 0) {
					line.addIcon(LogicHelper.getIconName(actorRole));
					line.addText(missingAmount.ToString(), str_Red);
				}
			}
		}

		/// <summary>
		/// Each entry is a deficit from getNotEnoughResourcesList, converted to int and formatted
		/// before being written in red.
		/// </summary>
		private static void addMissingCostInfoToLine(List<CalcVarBase> missingResourcesList, FormattedLine line) {
			for (int i = 0; i < missingResourcesList.Count; i++) {
				CalcVarBase resource = missingResourcesList[i];

				line.addIcon(resource);
				int valueInt = TypeConvert.asInt(resource.getValue());
				line.addText(StringUtils.formatInt(valueInt), str_Red);
			}
		}

		/// <summary>
		/// Returns new CalcVarFloat entries holding need minus have, not the cost objects
		/// themselves. For example, need 10 and have 4 gives 6; the list is empty when every cost
		/// is covered.
		/// </summary>
		private List<CalcVarBase> getNotEnoughResourcesList(List<CalcVarBase> costList) {
			List<CalcVarBase> notEnoughResources = new List<CalcVarBase>();
			for (int i = 0; i < costList.Count; i++) {
				CalcVarBase varBase = costList[i];
				Str varName = varBase.getName();
				float needAmount = TypeConvert.asFloat(varBase.getValue());
				float haveAmount = TypeConvert.asFloat(GameContext.logicManager.getVariable(varName).getValue());
				if (haveAmount < needAmount) {
					notEnoughResources.Add(new CalcVarFloat(varName, needAmount - haveAmount));
				}
			}
			return notEnoughResources;
		}

		/// <summary>
		/// Each item's position becomes the index of its icon in the resources order; icons not
		/// found keep int.MaxValue.
		/// </summary>
		private static void sortLineItem(List<LineItem> lineItemList) {
			Str[] resourcesOrder = GameContext.getGame().getGameDataModel().getResourcesOrder();
			for (int i = 0; i < lineItemList.Count; i++) {
				Str iconName = lineItemList[i].getIcon();
				int order = System.Array.IndexOf(resourcesOrder, iconName);
				if (order >= 0) {
					lineItemList[i].positionInLine = order;
				}
			}

			lineItemList.Sort();
		}

		/// <summary>
		/// Sorts first, so the icon order on the line follows the resources order.
		/// </summary>
		private static void addToLine(FormattedLine line, List<LineItem> lineItemList) {
			sortLineItem(lineItemList);

			for (int i = 0; i < lineItemList.Count; i++) {
				LineItem lineItem = lineItemList[i];
				
				line.addIcon(LogicHelper.getIconName(lineItem.getIcon()));
				line.addText(lineItem.getValue(), lineItem.getFontColor());
			}
		}

		/// <summary>
		/// Red or green is always decided by total minus locked workers, in either worker mode; the
		/// value shown is the full required amount.
		/// </summary>
		private static void addActorItems(ActorWorkFeature actorWorkFeature, List<LineItem> lineItemList) {
			List<Str> actorRoles = actorWorkFeature.getActorRoles();
			for (int i = 0; i < actorRoles.Count; i++) {
				Str actorRole = actorWorkFeature.getActorRoles()[i];
				int amount = actorWorkFeature.getWorkersAmount(actorRole);
				if ((UnitWorkQueue.getTotalWorkersCount(actorRoles[i]) - UnitWorkQueue.getWorkersLockedCount(actorRoles[i])) < amount) {
					lineItemList.Add(new LineItem(actorRole, amount.ToString(), str_Red));
				} else {
					lineItemList.Add(new LineItem(actorRole, amount.ToString(), str_Green));
				}
			}
		}

		/// <summary>
		/// Shows the full cost of each resource, in red when the player holds less than it and in
		/// green otherwise.
		/// </summary>
		private static void addCostItems(List<CalcVarBase> costList, List<LineItem> lineItemList) {
			for (int i = 0; i < costList.Count; i++) {
				CalcVarBase resource = costList[i];
				float amount = TypeConvert.asFloat(resource.getValue());
				float playerVariableValue = TypeConvert.asFloat(GameContext.logicManager.getVariable(resource.getName()).getValue());
				if (playerVariableValue < amount) {
					lineItemList.Add(new LineItem(resource.getName(), amount.ToString(), str_Red));
				} else {
					lineItemList.Add(new LineItem(resource.getName(), amount.ToString(), str_Green));
				}
			}
		}

		/// <summary>
		/// Returns true when it wrote line lineIndex. A features menu with entries left after
		/// filtering wins; otherwise auto and item production are shown. It returns false when
		/// neither production has a time.
		/// </summary>
		protected bool fillLineProductionInfo(int lineIndex, GameObjectDescriptor gameObjectDescriptor, string lineLabelText) {
			FeaturesMenuFeature featuresMenuFeature = (FeaturesMenuFeature)gameObjectDescriptor.getFeature(SystemStrings.str_featuresMenu);
			if (featuresMenuFeature != null) {
				List<FeatureBase> features = featuresMenuFeature.getValidFeatures();
				// Iterates backwards so RemoveAt does not shift entries that have not been checked
				// yet. Names containing upgrade, demolish or send are dropped.
				for (int j = features.Count - 1; j >= 0; j--) {
					string iconName = features[j].getPresentationName();
					if (iconName.Contains("upgrade") || iconName.Contains("demolish") || iconName.Contains("send")) {
						features.RemoveAt(j);
					}
				}

				if (features.Count > 0) {
					NITextContainer menuLabelContainer = getLabel(lineIndex);
					menuLabelContainer.Text.setText(lineLabelText);
					menuLabelContainer.applyAlignment();

					FormattedLine menuLine = getLine(lineIndex);

					for (int j = 0; j < features.Count; j++) {
						menuLine.addIcon(RescueTeamUIHelper.getCustomSmallIconName(features[j].getIconName()));
					}

					return true;
				}
			}

			// Both helpers leave their time non-zero only on the path that added values, so index
			// 0 below is read only from a filled list.
			List<CalcVarBase> autoProductionValues = new List<CalcVarBase>();
			float autoProductionCooldownTime;
			tryAddAutoProductionValue(gameObjectDescriptor, autoProductionValues, out autoProductionCooldownTime);

			List<CalcVarBase> itemProductionValues = new List<CalcVarBase>();
			float itemProductionCooldownTime;
			tryAddItemProductionValue(gameObjectDescriptor, itemProductionValues, out itemProductionCooldownTime);

			if (!NIMathUtils.notZero(itemProductionCooldownTime) && !NIMathUtils.notZero(autoProductionCooldownTime)) {
				return false;
			}

			NITextContainer labelContainer = getLabel(lineIndex);
			labelContainer.Text.setText(lineLabelText);
			labelContainer.applyAlignment();

			CalcVarBase firstResource;
			// The icon comes from the auto-production resource when it has a time, and from the
			// item resource otherwise.
			if (autoProductionCooldownTime > 0) {
				firstResource = autoProductionValues[0];
			} else {
				firstResource = itemProductionValues[0];
			}

			FormattedLine line = getLine(lineIndex);

			line.addIcon(firstResource);

			string timeWord = GameContext.localization.getStr(str_timeWordLocale);

			string amountStr;
			// Example: auto 5 every 10 and item 1 every 30 give "5 (10 <word>) + 1 (30 <word>)".
			if (autoProductionCooldownTime > 0 && itemProductionCooldownTime > 0) {
				amountStr = autoProductionValues[0].getValue() + " (" + autoProductionCooldownTime + " " + timeWord + ") + " + itemProductionValues[0].getValue() + " (" + itemProductionCooldownTime + " " + timeWord + ")";
			} else if (autoProductionCooldownTime > 0) {
				amountStr = autoProductionValues[0].getValue() + " (" + autoProductionCooldownTime + " " + timeWord + ")";
			} else {
				amountStr = itemProductionValues[0].getValue() + " (" + itemProductionCooldownTime + " " + timeWord + ")";
			}

			line.addText(amountStr, str_DescriptionStyle);

			return true;
		}

		/// <summary>
		/// Returns true and a time of getTime()/1000 (10000 becomes 10) only when the feature has a
		/// change-variables action. Its variables are appended to resourcesList.
		/// </summary>
		private static bool tryAddAutoProductionValue(GameObjectDescriptor gameObjectDescriptor, List<CalcVarBase> resourcesList, out float productionTime) {
			FeatureBase productionFeature = gameObjectDescriptor.getFeature(SystemStrings.str_autoproduction);
			if (productionFeature != null) {
				productionTime = productionFeature.getTime() / 1000f;

				ChangeVariablesAction changeVariablesAction = productionFeature.getActionByType(SystemStrings.str_changeVariables) as ChangeVariablesAction;
				if (changeVariablesAction != null) {
					resourcesList.AddRange(changeVariablesAction.myVariables);

					return true;
				}
			}

			// Reached when there is no feature or no action, so a time already set above is reset
			// to 0.
			productionTime = 0;
			return false;
		}

		/// <summary>
		/// Looks for the first create-object action that spawns an item or food. It follows that
		/// action's actor descriptor to its returned-to-base resources, and appends them when
		/// found.
		/// </summary>
		private static bool tryAddItemProductionValue(GameObjectDescriptor gameObjectDescriptor, List<CalcVarBase> resourcesList, out float productionTime) {
			FeatureBase productionFeature = gameObjectDescriptor.getFeature(SystemStrings.str_itemProduction);
			if (productionFeature != null) {
				productionTime = productionFeature.getTime() / 1000f;

				List<ActionBase> createActions = productionFeature.getActionsByType(SystemStrings.str_createObject);
				for (int i = 0; i < createActions.Count; i++) {
					CreateObjectAction createAction = createActions[i] as CreateObjectAction;
					// The as-cast result is dereferenced directly, so every create-object action
					// here is assumed to be a CreateObjectAction.
					if (createAction.getDot() == SystemStrings.str_spawn_item || createAction.getDot() == SystemStrings.str_spawn_food) {
						Str actorName = GameContext.entityManager.getDescriptor(createAction.getRole()).getName();
						Str sequence = createAction.getSequence();
						// Without a sequence on the action, work0 is used to resolve the actor's
						// descriptor.
						if (Str.isNullOrEmpty(sequence)) {
							sequence = SystemStrings.str_work0;
						}

						GameObjectDescriptor actorDescriptor = GameContext.entityManager.getGameObjectDescriptor(actorName, sequence, createAction.getObjName());
						// Any missing link stops the whole search; later spawn actions are not
						// tried, and the time is reset to 0.
						if (actorDescriptor == null) {
							break;
						}

						FeatureBase returnedToBaseFeature = actorDescriptor.getFeature(SystemStrings.str_returnedToBase);
						if (returnedToBaseFeature == null) {
							break;
						}

						ActionBase changeVariablesAction = returnedToBaseFeature.getActionByType(SystemStrings.str_changeVariables);
						if (changeVariablesAction == null) {
							break;
						}

						List<CalcVarBase> notEnoughResources = ((ChangeVariablesAction)changeVariablesAction).myVariables;
						if (notEnoughResources.Count<=0) {
							break;
						}

						resourcesList.AddRange(notEnoughResources);

						return true;
					}
				}
			}

			productionTime = 0;
			return false;
		}

		/// <summary>
		/// True only when the entity's actor-work feature turns its popup off; entities without
		/// that feature may show.
		/// </summary>
		public bool popupMustBeHidden(GameEntity entity) {
			ActionCleanupComponent workStateViewComponent = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			if (workStateViewComponent != null) {
				ActorWorkFeature actorWorkFeature = workStateViewComponent.myDescriptor.getFeature(SystemStrings.str_actorWork) as ActorWorkFeature;
				if (actorWorkFeature != null && actorWorkFeature.isPopupVisible() == false) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Destroys the timing state and then forces a hide; it is used on level load, level unload
		/// and destroy.
		/// </summary>
		private void cleanUp() {
			myPopupTiming.destroy();
			hidePopup(true);
		}


		#region Abstract popup interface

		/// <summary>
		/// setActive is the only step showNow and hideNow take; PopupTiming decides when they run.
		/// </summary>
		public virtual void showNow() {
			setActive(true);
		}

		public virtual void hideNow() {
			setActive(false);
		}

		public void enablePopup(bool isEnabled) {
			myIsShowEnabled = isEnabled;
		}

		/// <summary>
		/// Callback handed to PopupTiming for both show and hide requests.
		/// </summary>
		private void _hidePopup() {
			hideNow();
		}

		/// <summary>
		/// Hides the popup.
		/// </summary>
		public void hidePopup(bool forcedHide = false, int hideTimeOut = -1) {
			// The periodic refresh stops at once, even when the visible hide is delayed.
			cancelUpdateDataJobs();

			// A forced hide skips the delay; hideTimeOut -1 is passed through to PopupTiming
			// unchanged.
			myPopupTiming.queueHidePopup(forcedHide, _hidePopup, hideTimeOut);

			// Highlights go away immediately, not when the popup finally disappears.
			removeSelectorsFromNotEnoughObjects();
		}

		/// <summary>
		/// Blocked while showing is disabled or the entity's feature hides popups. Entity and
		/// position are stored now, but the popup appears only when PopupTiming runs the show
		/// callback.
		/// </summary>
		public void showPopup(GameEntity entity, Vector3 position = default(Vector3), int showTimeOut = -1) {
			if (!myIsShowEnabled)
				return;

			if (popupMustBeHidden(entity))
				return;

			cancelUpdateDataJobs();


			// Storing these before the delay means the hide handlers already treat this entity as
			// the shown one.
			myLastEntityPosition = position;
			myLastEntity = entity;

			myPopupTiming.queueShowPopup(
					delegate {
						// The periodic refresh starts only once the show fires, with the interval
						// read from GameConfig at that moment.
						myUpdateInfoPopupJob = GameContext.jobScheduler.schedule(
							levelInfoPopupUpdateTime,
							infoPopupUpdater,
							"UpdateInfoPopupJob",
							true,
							0
						);

						// Content is built before setActive, so the popup does not first appear
						// empty.
						updatePopupInfo();

						showNow();
					},
					_hidePopup,
					showTimeOut);
		}

		private void infoPopupUpdater() {
			updatePopupInfo();
		}

		/// <summary>
		/// Cancels only the periodic refresh; a pending requeueUpdate job is left alone.
		/// </summary>
		private void cancelUpdateDataJobs() {
			if (myUpdateInfoPopupJob != null) {
				GameContext.jobScheduler.cancel(myUpdateInfoPopupJob);
				myUpdateInfoPopupJob = null;
			}
		}

		/// <summary>
		/// Returns true only when there is no entity to show, which tells updatePopupInfo to skip
		/// the refresh.
		/// </summary>
		private bool clearPopup() {
			if (myLastEntity == null) {
				return true;
			}

			// Only upgrades to the required view. A missing-only view set by a click stays until
			// resources and workers suffice, then switches back on the next refresh.
			if (isEnoughResourcesAndWorkersToWorkWithMyLastEntity()) {
				myType = LevelInfoPopupType.RequiredResourcesAndWorkers;
			}
			// Cleared so an entity without actor work does not inherit the previous entity's
			// description.
			myDescription = string.Empty;

			return false;
		}

		#endregion

		/// <summary>
		/// Gets the last entity position.
		/// </summary>
		/// <returns>The last entity position.</returns>
		protected Vector3 getLastEntityPosition() {
			// A zero vector is treated as "no explicit position", so the world origin cannot be
			// passed explicitly.
			if (myLastEntityPosition != new Vector3()) {
				return myLastEntityPosition;
			}
			// Falls back to the base object's transform, and to zero when the entity has no
			// TransformDataComponent2.
			TransformDataComponent2 viewComponent = myLastEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			if (viewComponent != null) {
				return viewComponent.getBaseObject().transform.position;
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Clamps the x.
		/// </summary>
		/// <returns>The x clamped to the visible area.</returns>
		/// <param name="x">The x coordinate.</param>
		protected float clampX(float x) {
			// Keeps the centre within left + w/2 and right - w/2. Example: left -5, right 5 and
			// width 2 give the range -4 to 4, so 4.5 becomes 4. A popup wider than the view ends
			// at the left bound.
			return Mathf.Max(
					Mathf.Min(x,
						CameraUtils.getRightTopPoint().x -
						getControlWidth() / 2),
					CameraUtils.getLeftTopPoint().x +
					getControlWidth() / 2);
		}
		/// <summary>
		/// Only caps y at the camera's top edge; there is no lower bound.
		/// </summary>
		protected float clampY(float y) {
			return Mathf.Min(y, CameraUtils.getRightTopPoint().y);
		}
	}
}
