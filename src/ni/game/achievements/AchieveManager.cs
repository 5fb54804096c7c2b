using System.Collections.Generic;
using ni.utils.str;

namespace ni.game.achievements
{
	/// <summary>
	/// Counts the resources gained towards achievements, per resource name.
	/// </summary>
	public static class AchieveManager
	{
		private static readonly Dictionary<Str, float> myCounters = new Dictionary<Str, float>();

		/// <summary>Takes the amount off the resource's counter, so amounts given (not earned) do not count.</summary>
		public static void reduceAchieveCounter(Str resourceName, float amount)
		{
			float counter;
			myCounters.TryGetValue(resourceName, out counter);
			myCounters[resourceName] = counter - amount;
		}
	}
}
