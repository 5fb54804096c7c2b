using ni.utils.str;

namespace ni.manuscript.expressions
{
	/// <summary>
	/// A script command. A registered expression is the factory of its kind: create gives the instance
	/// that a script runs; execute calls manuscript.next() when the command is done.
	/// </summary>
	public interface IManuscriptExpression
	{
		Str getName();

		IManuscriptExpression create();

		void execute(Manuscript manuscript);
	}
}
