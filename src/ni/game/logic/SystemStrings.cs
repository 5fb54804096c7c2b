/*
 * Holds each shared name as a Str, each made once when the class is first used, so the code that
 * uses one refers to a single shared value. Some names here must match text in the game's data
 * exactly: ActionFabric registers several actions under them, and CreateObjectAction uses one as
 * its default dot.
 */
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// The names the game's logic shares: feature, condition and action types, sequence names,
	/// dot names, blackboard keys and roles.
	/// </summary>
	public static class SystemStrings
	{
		/// <summary>
		/// This name and the next two keep their capital first letter in the value, so data must
		/// spell them the same way.
		/// </summary>
		public static readonly Str str_IsRunningToWork = Str.create("IsRunningToWork");
		public static readonly Str str_IsTutorialActive = Str.create("IsTutorialActive");
		public static readonly Str str_ObjectSelectorHover = Str.create("ObjectSelectorHover");
		public static readonly Str str_acceptedForWork = Str.create("acceptedForWork");
		public static readonly Str str_actionsAtPlace = Str.create("actionsAtPlace");
		public static readonly Str str_actorBagOnFinish = Str.create("actorBagOnFinish");
		public static readonly Str str_actorSequenceOnFinish = Str.create("actorSequenceOnFinish");
		public static readonly Str str_actorSequenceOnWork = Str.create("actorSequenceOnWork");
		public static readonly Str str_actorWork = Str.create("actorWork");
		public static readonly Str str_arrived = Str.create("arrived");
		public static readonly Str str_autoproduction = Str.create("autoproduction");
		public static readonly Str str_autorun = Str.create("autorun");
		public static readonly Str str_bagResult = Str.create("bagResult");
		public static readonly Str str_bigSelector = Str.create("bigSelector");
		public static readonly Str str_blackboard = Str.create("blackboard");
		/// <summary>
		/// The field name starts in lower case, but the value starts with a capital "B"; data must
		/// use the value as written.
		/// </summary>
		public static readonly Str str_blockedSpot = Str.create("BlockedSpot");
		public static readonly Str str_blocker = Str.create("blocker");
		public static readonly Str str_blue = Str.create("blue");
		public static readonly Str str_buyObject = Str.create("buyObject");
		public static readonly Str str_byVar = Str.create("byVar");
		/// <summary>
		/// ActionFabric registers ChangeMeshAnimator under this name, so an action's "action" value
		/// must equal it for that action to be made.
		/// </summary>
		public static readonly Str str_changeMeshAnimator = Str.create("changeMeshAnimator");
		/// <summary>
		/// ActionFabric registers ChangeVariablesAction under this name; renaming the value changes
		/// which "action" text in the data makes that action.
		/// </summary>
		public static readonly Str str_changeVariables = Str.create("changeVariables");
		public static readonly Str str_character = Str.create("character");
		public static readonly Str str_checkPath = Str.create("checkPath");
		public static readonly Str str_click = Str.create("click");
		public static readonly Str str_clickActionsDisabled = Str.create("clickActionsDisabled");
		/// <summary>
		/// The name ActionFabric registers CreateObjectAction under.
		/// </summary>
		public static readonly Str str_createObject = Str.create("createObject");
		public static readonly Str str_default = Str.create("default");
		public static readonly Str str_descriptionText = Str.create("descriptionText");
		public static readonly Str str_disableMoving = Str.create("disableMoving");
		public static readonly Str str_featuresMenu = Str.create("featuresMenu");
		public static readonly Str str_green = Str.create("green");
		public static readonly Str str_help = Str.create("help");
		public static readonly Str str_hoverEnter = Str.create("hoverEnter");
		public static readonly Str str_hoverEnterOnce = Str.create("hoverEnterOnce");
		public static readonly Str str_hoverLeave = Str.create("hoverLeave");
		public static readonly Str str_idle = Str.create("idle");
		public static readonly Str str_idle0 = Str.create("idle0");
		public static readonly Str str_idle1 = Str.create("idle1");
		public static readonly Str str_indicator = Str.create("indicator");
		public static readonly Str str_interaction = Str.create("interaction");
		public static readonly Str str_isEnoughResources = Str.create("isEnoughResources");
		public static readonly Str str_itemProduction = Str.create("itemProduction");
		/// <summary>
		/// The same text as the "label" key AddLabelAction reads, though AddLabelAction reads it
		/// with its own literal, so changing this value does not change that key.
		/// </summary>
		public static readonly Str str_label = Str.create("label");
		public static readonly Str str_lastLevelBestTime = Str.create("lastLevelBestTime");
		public static readonly Str str_lastLevelStars = Str.create("lastLevelStars");
		public static readonly Str str_lastLevelTime = Str.create("lastLevelTime");
		public static readonly Str str_none = Str.create("none");
		public static readonly Str str_onTriggerEvent = Str.create("onTriggerEvent");
		public static readonly Str str_owner = Str.create("owner");
		public static readonly Str str_ownerspawn = Str.create("ownerspawn");
		public static readonly Str str_pathFollowing = Str.create("pathFollowing");
		public static readonly Str str_position = Str.create("position");
		/// <summary>
		/// The name ActionFabric registers QueueForWorkAction under.
		/// </summary>
		public static readonly Str str_queueForWork = Str.create("queueForWork");
		public static readonly Str str_red = Str.create("red");
		public static readonly Str str_repair = Str.create("repair");
		public static readonly Str str_resource = Str.create("resource");
		public static readonly Str str_returnedToBase = Str.create("returnedToBase");
		/// <summary>
		/// The same text as the "role" key CreateObjectAction reads, but that key is read with its
		/// own literal, so the two do not change together.
		/// </summary>
		public static readonly Str str_role = Str.create("role");
		public static readonly Str str_run0 = Str.create("run0");
		public static readonly Str str_run1 = Str.create("run1");
		public static readonly Str str_runToWork = Str.create("runToWork");
		public static readonly Str str_selectorMAName = Str.create("selectorMAName");
		public static readonly Str str_selectorSmallMAName = Str.create("selectorSmallMAName");
		public static readonly Str str_smallSelector = Str.create("smallSelector");
		public static readonly Str str_spawn_character = Str.create("spawn_character");
		public static readonly Str str_spawn_food = Str.create("spawn_food");
		/// <summary>
		/// CreateObjectAction places its object at this dot when its data names no "dot", both in
		/// its field's starting value and in the default it reads.
		/// </summary>
		public static readonly Str str_spawn_item = Str.create("spawn_item");
		public static readonly Str str_spot = Str.create("spot");
		/// <summary>
		/// The name ActionFabric registers StopMeshAnimator under.
		/// </summary>
		public static readonly Str str_stopMeshAnimator = Str.create("stopMeshAnimator");
		public static readonly Str str_stopped = Str.create("stopped");
		public static readonly Str str_stopping = Str.create("stopping");
		public static readonly Str str_timer = Str.create("timer");
		public static readonly Str str_tutorial = Str.create("tutorial");
		public static readonly Str str_tweenHideProgressBar = Str.create("tweenHideProgressBar");
		public static readonly Str str_tweenShowProgressBar = Str.create("tweenShowProgressBar");
		public static readonly Str str_unbinded = Str.create("unbinded");
		public static readonly Str str_work0 = Str.create("work0");
		public static readonly Str str_work1 = Str.create("work1");
		public static readonly Str str_workCompleted = Str.create("workCompleted");
		public static readonly Str str_workPercentage = Str.create("workPercentage");
		public static readonly Str str_worker = Str.create("worker");
		public static readonly Str str_workerBase = Str.create("workerBase");
		/// <summary>
		/// The field name has an underscore, but the value has a dot, "worker.parked"; data must
		/// use the dot.
		/// </summary>
		public static readonly Str str_worker_parked = Str.create("worker.parked");
		public static readonly Str str_workingProcess = Str.create("workingProcess");
	}
}
