using System.Collections.Generic;
using Behaviours;
using C;
using LevelEditing;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.game.logic.features
{
	/// <summary>
	/// Work on an object done by actors sent from their bases: "actors" lists, per role, how many
	/// come, the sequences they run with ("runSequence"), work with ("sequence", work0 by default) and
	/// finish with ("sequenceOnFinish"), their "result", the "interactionDot" they free when done,
	/// their "orientationCamera" (they turn to the object without one), "rotateTargetToActor",
	/// "rotateActorToTargetDot", "rotateTargetToActorDot" and the "actionsBeforeWork" run on each of
	/// them; "workTime" is how long the work takes in milliseconds (a number, or "$name" for the
	/// logic variable of the name); "progressBar" (on by default) shows the work's bar;
	/// "popupVisible" (on by default) lets hovering the object show its info popup;
	/// "unbindBlocked" keeps the object's features on during the work; "sound", "soundDuringAction",
	/// "soundCount", "soundDelay" and "soundLabel" are the sound the actors make; "searchPathToDot"
	/// sends them to the interaction dot rather than to the object's place; "workCompleted" is what
	/// is done on the object when the work is over and "returnedToBase" what is done when an actor is
	/// back; "actionsBeforeWorkTarget" are run on the target before the work.
	/// </summary>
	public class ActorWorkFeature : FeatureBase
	{
		private readonly Dictionary<Str, List<ActorData>> myActorsData = new Dictionary<Str, List<ActorData>>();
		private readonly List<Str> myActorRoles = new List<Str>();
		private readonly Dictionary<Str, BoolFlagSet<ActionBase>> myActionsBeforeWorkWorker = new Dictionary<Str, BoolFlagSet<ActionBase>>();

		private FeatureBase myReturnedToBaseFeature;
		private FeatureBase myWorkCompletedFeature;
		private readonly BoolFlagSet<ActionBase> myActionsBeforeWorkTarget = new BoolFlagSet<ActionBase>(8);
		private string myWorkTime;
		private bool myIsProgressBarVisible;
		private bool myIsUnbindBlocked;
		private string mySoundPath;

		/// <summary>Gives the sound the work plays, when the work's own is to be replaced; null for none.</summary>
		public StrProvider mySoundPathDelegate;
		public bool mySoundDuringAction;
		public int mySoundCount;
		public int mySoundDelayBetweenSounds;
		public string mySoundLabel;

		public bool searchPathToDot = true;
		private bool myIsPopupVisible;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			searchPathToDot = json.getBool("searchPathToDot", true);
			myIsPopupVisible = json.getBool("popupVisible", true);
			myWorkTime = json.getString("workTime", "0");
			myIsProgressBarVisible = json.getBool("progressBar", true);
			myIsUnbindBlocked = json.getBool("unbindBlocked", false);
			mySoundPath = json.getString("sound", null);
			mySoundDuringAction = json.getBool("soundDuringAction", false);
			mySoundCount = json.getInt("soundCount", 1);
			mySoundDelayBetweenSounds = json.getInt("soundDelay", 0);
			mySoundLabel = json.getString("soundLabel", "work");
			ActionFabric.loadActions(json.getArray("actionsBeforeWorkTarget"), myActionsBeforeWorkTarget);
			JsonSerializer returnedToBase = json.getObject("returnedToBase");
			myReturnedToBaseFeature = returnedToBase == null ? null : FeatureFabric.loadFromJson(returnedToBase);
			JsonSerializer workCompleted = json.getObject("workCompleted");
			myWorkCompletedFeature = workCompleted == null ? null : FeatureFabric.loadFromJson(workCompleted);
			JsonSerializer.Array actors = json.getArray("actors");
			for (int i = 0; actors != null && i < actors.size(); i++)
			{
				JsonSerializer actor = actors.getItem(i);
				Str role = actor.getStr("role", SystemStrings.str_worker);
				if (!myActorsData.ContainsKey(role))
				{
					myActorsData.Add(role, new List<ActorData>());
					myActorRoles.Add(role);
					myActionsBeforeWorkWorker.Add(role, new BoolFlagSet<ActionBase>(8));
				}
				ActionFabric.loadActions(actor.getArray("actionsBeforeWork"), myActionsBeforeWorkWorker[role]);
				for (int j = 0; j < actor.getInt("count", 1); j++)
					myActorsData[role].Add(new ActorData
					{
						myActorRole = role,
						myActorRunSequence = actor.getStr("runSequence"),
						myActorSequence = actor.getStr("sequence", SystemStrings.str_work0),
						myActorSequenceOnFinish = actor.getStr("sequenceOnFinish"),
						myResult = actor.getStr("result"),
						myInteractionDot = actor.getStr("interactionDot", SystemStrings.str_interaction),
						myOrientationCamera = actor.getInt("orientationCamera", -1),
						myRotateTargetToActor = actor.getBool("rotateTargetToActor"),
						myRotateActorToTargetDot = actor.getStr("rotateActorToTargetDot"),
						myRotateTargetToActorDot = actor.getStr("rotateTargetToActorDot")
					});
			}
		}

		/// <summary>The object keeps the effect its work ends with.</summary>
		public override void bind(GameEntity entity)
		{
			base.bind(entity);
			if (entity.getComponent<ParticleHolder>(ParticleHolder.TypeId) == null)
				entity.add(ParticleHolder.TypeId);
		}

		/// <summary>
		/// An object ordered for work (acceptedForWork, from its order until its work is over or
		/// cancelled) takes no new order: a click on it does nothing and takes nothing.
		/// </summary>
		public override void doActions(GameEntity entity, ActionCallback completed = null)
		{
			if (entity.getObjectFromBlackboard(SystemStrings.str_acceptedForWork) == null)
				base.doActions(entity, completed);
		}

		/// <summary>What is done when an actor is back at its base ("returnedToBase" of the data), or null.</summary>
		public FeatureBase getReturnedToBaseFeature()
		{
			return myReturnedToBaseFeature;
		}

		/// <summary>What is done on the object when the work is over ("workCompleted" of the data), or null.</summary>
		public FeatureBase getWorkCompletedFeature()
		{
			return myWorkCompletedFeature;
		}

		/// <summary>How long the work takes, in milliseconds.</summary>
		public float getWorkTime()
		{
			return rescueteam.logic.actions.DelayProgressbarAction.toMilliseconds(myWorkTime);
		}

		public bool isProgressBarVisible()
		{
			return myIsProgressBarVisible;
		}

		/// <summary>Whether the object keeps its features on while it is worked on.</summary>
		public bool isUnbindBlocked()
		{
			return myIsUnbindBlocked;
		}

		/// <summary>The sound the actors make (the delegate's when it has one), or null.</summary>
		public string soundPath
		{
			get { return mySoundPathDelegate != null ? mySoundPathDelegate().String : mySoundPath; }
		}

		/// <summary>Runs the role's actions before the work on the worker.</summary>
		public void doActionsBeforeWorkWorker(GameEntity worker, Str role)
		{
			BoolFlagSet<ActionBase> actions;
			if (myActionsBeforeWorkWorker.TryGetValue(role, out actions))
				ActionBase.processAllActions(this, actions, worker, () => { });
		}

		/// <summary>Runs the actions before the work on the target, then the callback.</summary>
		public void doActionsBeforeWorkTarget(GameEntity target, ActionCallback completed)
		{
			ActionBase.processAllActions(this, myActionsBeforeWorkTarget, target, completed ?? (() => { }));
		}

		/// <summary>The actors per role.</summary>
		public Dictionary<Str, List<ActorData>> getActorsData()
		{
			return myActorsData;
		}

		/// <summary>The first action of the kind run on the target before the work ("actionsBeforeWorkTarget"), or null.</summary>
		public ActionBase getActionBeforeWorkTargetByType(Str actionType)
		{
			for (int i = 0; i < myActionsBeforeWorkTarget.size(); i++)
				if (myActionsBeforeWorkTarget.get(i).getType() == actionType)
					return myActionsBeforeWorkTarget.get(i);
			return null;
		}

		public List<Str> getActorRoles()
		{
			return myActorRoles;
		}

		/// <summary>How many actors of the role the work needs.</summary>
		public int getWorkersAmount(Str role)
		{
			List<ActorData> actors;
			return myActorsData.TryGetValue(role, out actors) ? actors.Count : 0;
		}

		/// <summary>Whether hovering the object shows its info popup ("popupVisible", on by default).</summary>
		public bool isPopupVisible()
		{
			return myIsPopupVisible;
		}

		public int getTotalActorsCount()
		{
			int count = 0;
			foreach (List<ActorData> actors in myActorsData.Values)
				count += actors.Count;
			return count;
		}

		/// <summary>The index-th actor of the role.</summary>
		public ActorData getActorData(Str role, int index)
		{
			return myActorsData[role][index];
		}
	}
}
