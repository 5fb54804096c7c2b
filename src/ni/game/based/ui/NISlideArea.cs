using ni.ui;

namespace ni.game.based.ui
{
	/// <summary>
	/// An area whose content (a grid) scrolls, by the mouse wheel when that is on.
	/// </summary>
	public class NISlideArea : BaseObject
	{
		private GridLayout myContent;
		private bool myIsWheelEnabled;

		public IGridLayout getContentContainer()
		{
			if (myContent == null)
			{
				myContent = createObject<GridLayout>();
				myContent.name = "Content";
				addChild(myContent, UnityEngine.Vector3.zero);
			}
			return myContent;
		}

		/// <summary>Removes the items of the content.</summary>
		public void resetContent()
		{
			if (myContent == null)
				return;
			foreach (BaseObject item in myContent.getChildren())
				item.destroy();
		}

		public void setWheelEnabled(bool isEnabled)
		{
			myIsWheelEnabled = isEnabled;
		}
	}
}
