using System.Collections.Generic;
using App.Settings;
using e;
using ni.game.based;

namespace ni.ui
{
	/// <summary>
	/// A progress bar shown over an object's work, taken from a pool and given back to it. It keeps
	/// its value (0 to 1) and its alpha, and draws nothing.
	/// </summary>
	public class ProgressBarControl : BaseObject
	{
		private static readonly Stack<ProgressBarControl> myPool = new Stack<ProgressBarControl>();

		private float myValue;
		private float myAlpha = 1f;

		/// <summary>A bar from the pool, or a new one with the name.</summary>
		public static ProgressBarControl getFromPool(string barName)
		{
			while (myPool.Count > 0)
			{
				ProgressBarControl pooled = myPool.Pop();
				if (pooled.isAlive())
					return pooled;
			}
			ProgressBarControl bar = createObject<ProgressBarControl>();
			bar.name = barName;
			bar.getEntity().add(GameContext.engine.getComponentKey<TweenComponent>());
			return bar;
		}

		public static void pushToPool(ProgressBarControl bar)
		{
			bar.myValue = 0f;
			myPool.Push(bar);
		}

		/// <summary>How far in front of the layer under it the bar is drawn.</summary>
		public int zIndex;

		public void setValue(float value)
		{
			myValue = value;
		}

		/// <summary>Sets the value (animated when asked; the bar draws nothing, so at once).</summary>
		public void setValue(float value, bool isAnimated)
		{
			setValue(value);
		}

		public float getValue()
		{
			return myValue;
		}

		public void setAlpha(float alpha)
		{
			myAlpha = alpha;
		}

		public float getAlpha()
		{
			return myAlpha;
		}
	}
}
