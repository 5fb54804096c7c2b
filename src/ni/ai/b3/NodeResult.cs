/*
 * The three outcomes a behaviour-tree task reports for one step.
 */
namespace ni.ai.b3
{
	public enum NodeResult
	{
		/// <summary>
		/// A node left Running resumes next step rather than restarting from 0.
		/// </summary>
		Running,
		Success,
		Failure
	}
}
