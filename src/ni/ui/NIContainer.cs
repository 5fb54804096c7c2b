using System.Collections.Generic;
using ni.game.based;
using ni.ui.alignment;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// An object laid out as a box: its position is the box's top left corner (its children hang
	/// below and to the right of it). The box has the size it is given, or else the size that takes
	/// in its containers among its children. layout() lays out the children first, then applies the
	/// rules (addLayout), each target starting at the box's corner, then the tail rules
	/// (addTailLayout), which follow the box's final size.
	/// </summary>
	public class NIContainer : BaseObject
	{
		private AlignmentHolder myAlignmentHolder;
		private readonly List<Layout> myLayouts = new List<Layout>();
		private readonly List<Layout> myTailLayouts = new List<Layout>();
		private bool myIsWidthSet;
		private bool myIsHeightSet;
		private NIContainer myCalcVarsOwner;

		public AlignmentHolder getAlignmentHolder()
		{
			return myAlignmentHolder ?? (myAlignmentHolder = new AlignmentHolder(this));
		}

		public float getControlWidth()
		{
			return getAlignmentHolder().getWidthCalcVar().asFloat();
		}

		public float getControlHeight()
		{
			return getAlignmentHolder().getHeightCalcVar().asFloat();
		}

		/// <summary>Gives the box a width of its own: its children no longer decide it.</summary>
		public void setControlWidth(float width)
		{
			myIsWidthSet = true;
			getAlignmentHolder().setSize(width, getControlHeight());
		}

		/// <summary>Gives the box a height of its own: its children no longer decide it.</summary>
		public void setControlHeight(float height)
		{
			myIsHeightSet = true;
			getAlignmentHolder().setSize(getControlWidth(), height);
		}

		/// <summary>The container whose box this one's sizes are reckoned in (null: its own); kept, not used in the layout.</summary>
		public void setCalcVars(NIContainer owner)
		{
			myCalcVarsOwner = owner;
		}

		public void addLayout(Layout layout)
		{
			myLayouts.Add(layout);
		}

		public void addTailLayout(Layout layout)
		{
			myTailLayouts.Add(layout);
		}

		public void layout()
		{
			foreach (BaseObject child in getChildren())
			{
				NIContainer container = child as NIContainer;
				if (container != null && container.isActive())
					container.layout();
			}
			foreach (Layout rule in myLayouts)
				if (rule.getTarget() != null)
					rule.getTarget().transform.localPosition = new Vector3(0f, 0f, rule.getTarget().transform.localPosition.z);
			fitChildren();
			foreach (Layout rule in myLayouts)
				rule.apply();
			fitChildren();
			foreach (Layout rule in myTailLayouts)
				rule.apply();
		}

		/// <summary>The size that reaches the right and bottom edges of the active child containers (unless given).</summary>
		private void fitChildren()
		{
			float width = 0f;
			float height = 0f;
			foreach (BaseObject child in getChildren())
			{
				NIContainer container = child as NIContainer;
				if (container == null || !container.isActive())
					continue;
				Vector3 position = container.transform.localPosition;
				width = Mathf.Max(width, position.x + container.getControlWidth());
				height = Mathf.Max(height, container.getControlHeight() - position.y);
			}
			getAlignmentHolder().setSize(myIsWidthSet ? getControlWidth() : width, myIsHeightSet ? getControlHeight() : height);
		}
	}
}
