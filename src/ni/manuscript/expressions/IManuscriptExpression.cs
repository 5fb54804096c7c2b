using ni.serialization;
using ni.utils.str;

namespace ni.manuscript.expressions
{
	/// <summary>
	/// A script command. A registered expression is the factory of its kind: create gives the instance
	/// that a script runs; execute calls manuscript.next() when the command is done. A command given
	/// in a script as an object ({"command": name, ...}) reads its other keys (a text...) in loadFromJson.
	/// </summary>
	public interface IManuscriptExpression
	{
		Str getName();

		IManuscriptExpression create();

		void loadFromJson(JsonSerializer json);

		void execute(Manuscript manuscript);
	}
}
