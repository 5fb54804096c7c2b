using ni.utils.str;

namespace ni.game.achievements
{
	/// <summary>
	/// An achievement: completed once its global variable reaches its value.
	/// </summary>
	public class Achieve
	{
		private readonly string myId;
		public readonly Str myVariable;
		public readonly float myValue;
		private bool myIsCompleted;

		public Achieve(string id, Str variable, float value)
		{
			myId = id;
			myVariable = variable;
			myValue = value;
		}

		public string getId()
		{
			return myId;
		}

		public bool getCompleted()
		{
			return myIsCompleted;
		}

		public void setCompleted(bool isCompleted)
		{
			myIsCompleted = isCompleted;
		}
	}
}
