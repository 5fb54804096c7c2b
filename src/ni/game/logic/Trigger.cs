using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using App.Settings;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// A rule of a level: when its condition on logic variables comes true it sends
	/// TriggerCompletedEvent with its action, then TriggerEvent for those who act on it. The condition is comparisons of variables and numbers
	/// (==, !=, &lt;, &lt;=, &gt;, &gt;=) joined by &amp;&amp; and ||, such as "money &gt;= 100 &amp;&amp; wood &gt; 5".
	/// While it listens, a change of one of its variables has it checked at the next
	/// syncCheckTriggers; a trigger that does not repeat stops listening once it has fired.
	/// </summary>
	public class Trigger
	{
		private static readonly Regex myComparison = new Regex("^\\s*(\\S+)\\s*(==|!=|<=|>=|<|>)\\s*(\\S+)\\s*$");
		private static readonly List<Trigger> myPending = new List<Trigger>();

		private readonly LogicManager myLogicManager;
		private readonly bool myIsRepeatable;
		private readonly Dictionary<CalcVarBase, ulong> myListenerIds = new Dictionary<CalcVarBase, ulong>();
		private readonly List<List<Comparison>> myAlternatives = new List<List<Comparison>>();
		private string myCondition = "";
		private string myAction = "";
		/// <summary>What the action is about ("parameter" in the data), or null.</summary>
		private string myParameter;
		private bool myIsListening;

		public Trigger(LogicManager logicManager, bool isRepeatable)
		{
			myLogicManager = logicManager;
			myIsRepeatable = isRepeatable;
		}

		public string getAction()
		{
			return myAction;
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("condition", myCondition);
			serializer.add("action", myAction);
			if (myParameter != null)
				serializer.add("parameter", myParameter);
		}

		/// <summary>Reads the action, then the condition; a variable the logic lacks throws VariableNotFoundException.</summary>
		public void unSerialize(JsonSerializer serializer)
		{
			myAction = serializer.getString("action", "");
			myParameter = serializer.getString("parameter", null);
			myCondition = serializer.getString("condition", "");
			myAlternatives.Clear();
			foreach (string alternative in myCondition.Split(new[] { "||" }, System.StringSplitOptions.None))
			{
				List<Comparison> comparisons = new List<Comparison>();
				foreach (string part in alternative.Split(new[] { "&&" }, System.StringSplitOptions.None))
				{
					Match match = myComparison.Match(part);
					if (!match.Success)
						throw new System.FormatException("wrong trigger condition: " + myCondition);
					comparisons.Add(new Comparison(operand(match.Groups[1].Value), match.Groups[2].Value, operand(match.Groups[3].Value)));
				}
				myAlternatives.Add(comparisons);
			}
		}

		private object operand(string text)
		{
			float number;
			if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			return myLogicManager.getVariable(Str.create(text));
		}

		public void startListen()
		{
			myIsListening = true;
			foreach (List<Comparison> comparisons in myAlternatives)
				foreach (Comparison comparison in comparisons)
					foreach (object side in new[] { comparison.left, comparison.right })
						if (side is CalcVarBase variable && !myListenerIds.ContainsKey(variable))
							myListenerIds.Add(variable, variable.addValueListener((v, oldValue, newValue) => markPending()));
			markPending();
		}

		public void stopListen()
		{
			foreach (KeyValuePair<CalcVarBase, ulong> listener in myListenerIds)
				listener.Key.removeValueListener(listener.Value);
			myListenerIds.Clear();
			myIsListening = false;
			myPending.Remove(this);
		}

		private void markPending()
		{
			if (!myPending.Contains(this))
				myPending.Add(this);
		}

		/// <summary>Checks the triggers whose variables changed; the boot manager calls it every frame.</summary>
		public static void syncCheckTriggers()
		{
			Trigger[] pending = myPending.ToArray();
			myPending.Clear();
			foreach (Trigger trigger in pending)
			{
				if (!trigger.myIsListening || !trigger.isConditionTrue())
					continue;
				if (!trigger.myIsRepeatable)
					trigger.stopListen();
				GameContext.eventBus.fireEvent(new TriggerCompletedEvent(trigger.myAction, trigger.myParameter));
				GameContext.eventBus.fireEvent(new TriggerEvent(trigger.myAction, new ni.game.logic.features.Condition(new ni.game.logic.features.ConditionBlock(), trigger.isConditionTrue)));
			}
		}

		private bool isConditionTrue()
		{
			foreach (List<Comparison> comparisons in myAlternatives)
				if (comparisons.TrueForAll(c => c.holds()))
					return true;
			return false;
		}

		private class Comparison
		{
			public readonly object left;
			public readonly string op;
			public readonly object right;

			public Comparison(object left, string op, object right)
			{
				this.left = left;
				this.op = op;
				this.right = right;
			}

			private static float valueOf(object side)
			{
				return side is CalcVarBase variable ? TypeConvert.asFloat(variable.getValue()) : (float)side;
			}

			public bool holds()
			{
				float a = valueOf(left);
				float b = valueOf(right);
				switch (op)
				{
					case "==": return a == b;
					case "!=": return a != b;
					case "<": return a < b;
					case "<=": return a <= b;
					case ">": return a > b;
					default: return a >= b;
				}
			}
		}
	}
}
