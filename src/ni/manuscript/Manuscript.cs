using System;
using System.Collections.Generic;
using ni.manuscript.expressions;
using ni.serialization;
using ni.utils.str;
using Synchronization;

namespace ni.manuscript
{
	/// <summary>
	/// A script of a type (a tutorial, say): commands run one after another, each made by the
	/// expression registered under its name; the next one starts when the current one is done.
	/// Past the last command the script has ended and its completed listeners run. A command named
	/// "endTutorial" starts the part that ends a tutorial.
	/// </summary>
	public class Manuscript
	{
		private static readonly Dictionary<Str, IManuscriptExpression> myFactories = new Dictionary<Str, IManuscriptExpression>();
		private static readonly Str str_endTutorial = Str.create("endTutorial");

		private readonly List<IManuscriptExpression> myCommands = new List<IManuscriptExpression>();
		private readonly List<Str> myCommandNames = new List<Str>();
		private readonly List<Action<Manuscript, IManuscriptExpression>> myAfterCommandDelegates = new List<Action<Manuscript, IManuscriptExpression>>();
		private readonly List<ActionCallback> myCompletedListeners = new List<ActionCallback>();
		private int myCurrentCommand = -1;
		private Str myType = Str.Empty;
		private bool myIsStarted;
		private bool myIsCompleted;

		public static void addFactoryClass(IManuscriptExpression factory)
		{
			myFactories[factory.getName()] = factory;
		}

		/// <summary>
		/// Takes the commands by name, each with its data when it has some (commandData, null for
		/// none); a name with no registered expression is an error.
		/// </summary>
		public Manuscript(IEnumerable<Str> commandNames, Str type = null, IList<JsonSerializer> commandData = null)
		{
			foreach (Str commandName in commandNames)
			{
				IManuscriptExpression factory;
				if (!myFactories.TryGetValue(commandName, out factory))
					throw new KeyNotFoundException("unknown script command: " + commandName);
				IManuscriptExpression command = factory.create();
				if (commandData != null && commandData[myCommands.Count] != null)
					command.loadFromJson(commandData[myCommands.Count]);
				myCommands.Add(command);
				myCommandNames.Add(commandName);
			}
			if (type != null)
				myType = type;
		}

		public Str getType()
		{
			return myType;
		}

		public void setType(Str type)
		{
			myType = type;
		}

		public bool isStarted()
		{
			return myIsStarted;
		}

		public void start()
		{
			myIsStarted = true;
			myCurrentCommand = -1;
			next();
		}

		/// <summary>Runs the next command; past the last one the script has ended.</summary>
		public void next()
		{
			myCurrentCommand++;
			if (myCurrentCommand < myCommands.Count)
			{
				IManuscriptExpression command = myCommands[myCurrentCommand];
				command.execute(this);
				foreach (Action<Manuscript, IManuscriptExpression> after in myAfterCommandDelegates.ToArray())
					after(this, command);
			}
			else
				complete();
		}

		private void complete()
		{
			if (myIsCompleted)
				return;
			myIsCompleted = true;
			foreach (ActionCallback listener in myCompletedListeners.ToArray())
				listener();
		}

		public int getCurrentCommand()
		{
			return myCurrentCommand;
		}

		/// <summary>Goes on from the command after the given one at the next next().</summary>
		public void setCurrentCommand(int index)
		{
			myCurrentCommand = index;
		}

		/// <summary>Ends the script here.</summary>
		public void endOfScript()
		{
			myCurrentCommand = myCommands.Count;
			complete();
		}

		/// <summary>The index of the command that starts a tutorial's end ("endTutorial"), or -1.</summary>
		public int getLibraryEndTutorialCommandFirstIndex()
		{
			return myCommandNames.IndexOf(str_endTutorial);
		}

		public bool isCompleted()
		{
			return myIsCompleted;
		}

		/// <summary>Runs after each command has started.</summary>
		public void addAfterCommandExecuteDelegate(Action<Manuscript, IManuscriptExpression> after)
		{
			myAfterCommandDelegates.Add(after);
		}

		public void addCompletedListener(ActionCallback listener)
		{
			myCompletedListeners.Add(listener);
		}
	}
}
