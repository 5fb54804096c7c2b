using System.Collections.Generic;
using ni.manuscript.expressions;
using ni.utils.str;

namespace ni.manuscript
{
	/// <summary>
	/// A script: commands run one after another, each made by the expression registered under its
	/// name; the next one starts when the current one is done.
	/// </summary>
	public class Manuscript
	{
		private static readonly Dictionary<Str, IManuscriptExpression> myFactories = new Dictionary<Str, IManuscriptExpression>();

		private readonly List<IManuscriptExpression> myCommands = new List<IManuscriptExpression>();
		private int myCurrentCommand = -1;

		public static void addFactoryClass(IManuscriptExpression factory)
		{
			myFactories[factory.getName()] = factory;
		}

		/// <summary>Takes the commands by name; a name with no registered expression is an error.</summary>
		public Manuscript(IEnumerable<Str> commandNames)
		{
			foreach (Str commandName in commandNames)
			{
				IManuscriptExpression factory;
				if (!myFactories.TryGetValue(commandName, out factory))
					throw new KeyNotFoundException("unknown script command: " + commandName);
				myCommands.Add(factory.create());
			}
		}

		public void start()
		{
			myCurrentCommand = -1;
			next();
		}

		/// <summary>Runs the next command; past the last one the script has ended.</summary>
		public void next()
		{
			myCurrentCommand++;
			if (myCurrentCommand < myCommands.Count)
				myCommands[myCurrentCommand].execute(this);
		}

		public int getCurrentCommand()
		{
			return myCurrentCommand;
		}
	}
}
