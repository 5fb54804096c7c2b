using System.Collections.Generic;
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.ui;
using ni.utils;

namespace ni.ui
{
	/// <summary>
	/// A window: an object built from a window layout file and shown by the window manager. A child
	/// "BackButton" of its layout closes it when pressed; a child "Logo" is its logo. hideNow runs
	/// the before-hide delegates, then onHide, which hides it and runs the hide delegates.
	/// </summary>
	public class UIWindowBaseObject : BaseObject, IWindowControl
	{
		public WindowType windowType;
		protected NIButton myBackButtonMesh;
		protected MeshAnimatorObject myLogo;
		private readonly List<HookHandler> myBeforeHideDelegates = new List<HookHandler>();
		private readonly List<HookHandler> myHideDelegates = new List<HookHandler>();

		protected override void onCreated()
		{
			base.onCreated();
			myBackButtonMesh = getChildByName<NIButton>("BackButton");
			if (myBackButtonMesh != null)
			{
				myBackButtonMesh.addListener(button => hideNow());
				setBackButtonPosition();
			}
			myLogo = getChildByName<MeshAnimatorObject>("Logo");
			if (myLogo != null)
				setLogoPosition();
		}

		/// <summary>Places the back button; a window sets it from the screen's edges.</summary>
		protected virtual void setBackButtonPosition()
		{
		}

		protected virtual void setLogoPosition()
		{
		}

		/// <summary>Gets the window ready before it is shown again.</summary>
		public virtual void initialize()
		{
		}

		public virtual void showNow()
		{
			setActive(true);
			onShow();
		}

		public virtual void hideNow()
		{
			foreach (HookHandler handler in myBeforeHideDelegates.ToArray())
				handler();
			onHide();
		}

		protected virtual void onShow()
		{
		}

		/// <summary>Hides the window and runs the hide delegates.</summary>
		protected virtual void onHide()
		{
			setActive(false);
			foreach (HookHandler handler in myHideDelegates.ToArray())
				handler();
		}

		public void addOnBeforeHideDelegate(HookHandler handler)
		{
			myBeforeHideDelegates.Add(handler);
		}

		public void addOnHideDelegate(HookHandler handler)
		{
			myHideDelegates.Add(handler);
		}

		public void removeOnHideDelegate(HookHandler handler)
		{
			myHideDelegates.Remove(handler);
		}
	}
}
