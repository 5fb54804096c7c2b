using System.Collections.Generic;

namespace ni.core
{
	/// <summary>
	/// The steps of the game's start that have been reached, in order.
	/// </summary>
	public class StartupSteps
	{
		private readonly List<StartupStep> mySteps = new List<StartupStep>();

		public void register(StartupStep step)
		{
			mySteps.Add(step);
		}
	}

	/// <summary>A step of the game's start; each kind is a step.</summary>
	public abstract class StartupStep
	{
	}

	/// <summary>The services are up and the actions registered.</summary>
	public class StartupStepOne : StartupStep
	{
	}

	public class StartupStepTwo : StartupStep
	{
	}

	public class StartupStepThree : StartupStep
	{
	}

	public class StartupStepFour : StartupStep
	{
	}

	/// <summary>The objects' data is loaded and the boot manager registered.</summary>
	public class StartupStepFive : StartupStep
	{
	}

	public class StartupStepSix : StartupStep
	{
	}
}
