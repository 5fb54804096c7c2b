/*
 * Subclasses keep the value in their own field and convert what they store. setValue reads the
 * value, stores the new one, then reads it again, so listeners are called only when the stored
 * value really changed. For example, a whole-number variable holding 3 that is set to 3.7 stores 3
 * again and calls no one. inc and dec convert the current value to a float, add or subtract, and
 * go through setValue.
 */
using System.Collections.Generic;
using ni.utils.str;

namespace ni.utils.calc
{
	public delegate void ValueListener(CalcVarBase variable, object oldValue, object newValue);

	/// <summary>
	/// A named logic variable with a default value; listeners hear every change of its value.
	/// </summary>
	public abstract class CalcVarBase
	{
		private readonly Str myName;
		private readonly Dictionary<ulong, ValueListener> myListeners = new Dictionary<ulong, ValueListener>();
		/// <summary>
		/// Ids start at 1 and grow by one for each listener added, so no id is given twice.
		/// </summary>
		private ulong myNextListenerId;

		protected CalcVarBase(Str name)
		{
			myName = name;
		}

		public Str getName()
		{
			return myName;
		}

		public abstract object getValue();

		protected abstract void storeValue(object value);

		public abstract void setDefaultValue();

		public abstract object getDefaultValue();

		public void setValue(object value)
		{
			object oldValue = getValue();
			storeValue(value);
			object newValue = getValue();
			// Equals compares the boxed values, so two boxed floats of equal value count as no
			// change.
			if (Equals(oldValue, newValue))
				return;
			// The listeners are copied first, so a listener may add or remove listeners while
			// being called.
			foreach (ValueListener listener in new List<ValueListener>(myListeners.Values))
				listener(this, oldValue, newValue);
		}

		/// <summary>The value as a number.</summary>
		public float asFloat()
		{
			return ni.utils.math.TypeConvert.asFloat(getValue());
		}

		public void inc(float amount)
		{
			setValue(ni.utils.math.TypeConvert.asFloat(getValue()) + amount);
		}

		public void dec(float amount)
		{
			setValue(ni.utils.math.TypeConvert.asFloat(getValue()) - amount);
		}

		/// <summary>Registers the listener; the id it gives removes it.</summary>
		public ulong addValueListener(ValueListener listener)
		{
			myListeners.Add(++myNextListenerId, listener);
			return myNextListenerId;
		}

		public void removeValueListener(ulong listenerId)
		{
			myListeners.Remove(listenerId);
		}
	}
}
