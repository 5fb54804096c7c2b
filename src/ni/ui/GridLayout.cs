using System;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// The grid a slide area holds: each item is a window control loaded from the template, placed
	/// left to right and top to bottom in cells the size of the item with the gaps between.
	/// </summary>
	public class GridLayout : DisplayObject, IGridLayout
	{
		private Str myTemplate;
		private int myColumns = 1;
		private float mySpacingX;
		private float mySpacingY;

		public void setGridItemTemplate(string path)
		{
			myTemplate = Str.create(path);
		}

		public void setParameters(int columns, int rows, float spacingX, float spacingY)
		{
			myColumns = Math.Max(columns, 1);
			mySpacingX = spacingX;
			mySpacingY = spacingY;
		}

		public void setup(int count, Action<int, IWindowControl> onItem)
		{
			for (int i = 0; i < count; i++)
			{
				UIWindowBaseObject item = createObject<UIWindowBaseObject>(null, false);
				item.loadFromFile(myTemplate);
				item.name = "item" + i;
				Vector2 size = item.getBoundsSize();
				addChild(item, new Vector3(i % myColumns * (size.x + mySpacingX), -(i / myColumns) * (size.y + mySpacingY), 0f));
				onItem(i, item);
			}
		}
	}
}
