using ni.utils;

namespace ni.ui.alignment
{
	/// <summary>A rule written as code: the handler places what it will.</summary>
	public class LayoutDelegate : Layout
	{
		private readonly HookHandler myHandler;

		public LayoutDelegate(HookHandler handler) : base(null)
		{
			myHandler = handler;
		}

		public override void apply()
		{
			myHandler();
		}
	}
}
